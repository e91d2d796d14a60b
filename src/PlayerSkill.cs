/// <summary>
/// A skill whose loaded flag and level both come from its card.
/// </summary>
public class PlayerSkill
{
	public SkillCard Card;

	public Flag IsLoaded
	{
		get { return this.Card.IsLoaded; }
	}

	public int Level
	{
		get { return this.Card.Level; }
	}
}

public class SkillCard : Card
{
	public uint Hash;
	public byte Level;
}
