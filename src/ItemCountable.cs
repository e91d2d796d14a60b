/// <summary>
/// An item with a count, its consumable card and its shop card.
/// </summary>
public class ItemCountable : ShipItem
{
	public uint Count;
	public ShipConsumableCard Card;
	public ShopItemCard ShopItemCard;
}
