/// <summary>
/// A consumable card; Hold finds consumables by its Key.
/// </summary>
public class ShipConsumableCard : Card
{
	public string Key = string.Empty;
	public uint ConsumableType;
	public byte Tier;
}
