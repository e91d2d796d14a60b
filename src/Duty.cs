/// <summary>
/// A duty with its server id; IsLoaded passes through to its card's flag.
/// </summary>
public class Duty
{
	public uint ServerID;
	public DutyCard Card = new DutyCard();

	public Flag IsLoaded
	{
		get { return this.Card.IsLoaded; }
	}
}

public class DutyCard : Card
{
	public TitleCard TitleCard;
}
