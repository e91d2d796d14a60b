/// <summary>
/// An on-screen notice: an outpost of a faction attacked in a sector.
/// </summary>
public class OutpostAttackedNotification
{
	public readonly Faction Faction;
	public readonly GUICard SectorCard;
	public readonly byte DamageType;

	public OutpostAttackedNotification(Faction faction, GUICard sectorCard, byte damageType)
	{
		this.Faction = faction;
		this.SectorCard = sectorCard;
		this.DamageType = damageType;
	}
}
