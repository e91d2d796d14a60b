/// <summary>
/// An on-screen notice: a jump beacon of a faction attacked in a sector.
/// </summary>
public class BeaconAttackedNotification
{
	public readonly Faction Faction;
	public readonly GUICard SectorCard;
	public readonly byte DamageType;

	public BeaconAttackedNotification(Faction faction, GUICard sectorCard, byte damageType)
	{
		this.Faction = faction;
		this.SectorCard = sectorCard;
		this.DamageType = damageType;
	}
}
