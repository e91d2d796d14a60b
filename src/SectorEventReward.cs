using System.Collections.Generic;

/// <summary>
/// What the player won in a sector event: the event, its reward card, the ranking reached and the
/// items.
/// </summary>
public class SectorEventReward
{
	public readonly uint EventGuid;
	public readonly uint CardGuid;
	public readonly SectorEventRanking Ranking;
	public readonly List<ShipItem> Items;

	public SectorEventReward(uint eventGuid, uint cardGuid, SectorEventRanking ranking, List<ShipItem> items)
	{
		this.EventGuid = eventGuid;
		this.CardGuid = cardGuid;
		this.Ranking = ranking;
		this.Items = items;
	}
}

public enum SectorEventRanking : byte
{
	None,
	Bronze,
	Silver,
	Gold
}
