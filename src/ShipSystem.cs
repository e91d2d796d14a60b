/// <summary>
/// A system item; GetMaxLevelCard fetches its card's max-level card.
/// </summary>
public class ShipSystem : ShipItem
{
	public ShipSystemCard Card;

	public ShipSystemCard GetMaxLevelCard()
	{
		return (ShipSystemCard)Game.Catalogue.FetchCard(this.Card.MaxLevelCardGUID, CardView.ShipSystem);
	}
}
