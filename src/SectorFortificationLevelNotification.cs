/// <summary>
/// An on-screen notice: a sector's fortification level changed.
/// </summary>
public class SectorFortificationLevelNotification
{
	public readonly Faction Faction;
	/// <summary>
	/// GUI card of the sector whose fortification changed.
	/// </summary>
	public readonly GUICard SectorCard;
	/// <summary>
	/// The level reached; ChangeType tells whether it rose or fell.
	/// </summary>
	public readonly byte Level;
	public readonly SectorFortificationChangeType ChangeType;

	public SectorFortificationLevelNotification(Faction faction, GUICard sectorCard, byte level, SectorFortificationChangeType changeType)
	{
		this.Faction = faction;
		this.SectorCard = sectorCard;
		this.Level = level;
		this.ChangeType = changeType;
	}
}

/// <summary>
/// Direction of a fortification change, one byte wide.
/// </summary>
public enum SectorFortificationChangeType : byte
{
	Increased,
	Decreased
}
