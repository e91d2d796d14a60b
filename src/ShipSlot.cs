/// <summary>
/// A slot's ability and system, and the consumable that SelectConsumable picks.
/// </summary>
public class ShipSlot
{
	public ShipAbility Ability;
	public ShipSystem System;
	public ItemCountable Consumable;

	public void SelectConsumable(ItemCountable consumable)
	{
		this.Consumable = consumable;
	}
}
