/// <summary>
/// A system card: skill hashes and its max-level card guid.
/// </summary>
public class ShipSystemCard : Card
{
	public uint[] SkillHashes = new uint[0];
	public uint MaxLevelCardGUID;
}
