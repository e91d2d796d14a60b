/// <summary>
/// An on-screen notice: a heavy fight going on in a sector.
/// </summary>
public class HeavyFightNotification
{
	public readonly GUICard SectorCard;

	public HeavyFightNotification(GUICard sectorCard)
	{
		this.SectorCard = sectorCard;
	}
}
