/// <summary>
/// Items held by the player, found by card guid.
/// </summary>
public class ItemList : SmartList<ShipItem>
{
	public ShipItem GetByGUID(uint cardGuid)
	{
		return this.items.Find(item => item.CardGUID == cardGuid);
	}
}
