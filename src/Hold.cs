using System.Collections.Generic;

/// <summary>
/// The ship's hold. Its countable items are the consumables; Tylium counts the item keyed "tylium".
/// </summary>
public class Hold : ItemList
{
	public List<ShipItem> Consumables
	{
		get { return this.items.FindAll(item => item is ItemCountable); }
	}

	public uint Tylium
	{
		get
		{
			var tylium = (ItemCountable)this.items.Find(item => item is ItemCountable countable && countable.Card.Key == "tylium");
			return tylium == null ? 0 : tylium.Count;
		}
	}

	public bool HaveConsumableToActivate(string key)
	{
		return this.items.Exists(item => item is ItemCountable countable && countable.Card.Key == key && countable.Count > 0);
	}
}
