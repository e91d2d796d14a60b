using System.Collections.Generic;

public class ShopItemCard : Card
{
	public Price BuyPrice = new Price();
}

/// <summary>
/// Amounts of each currency item.
/// </summary>
public class Price
{
	public Dictionary<ShipConsumableCard, float> items = new Dictionary<ShipConsumableCard, float>();
}
