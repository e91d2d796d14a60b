using System.Text.Json.Serialization;

/// <summary>
/// An item, shown through the GUI card of its card guid. In card data a countable item is written
/// with "$type": "countable".
/// </summary>
[JsonDerivedType(typeof(ShipItem), "item")]
[JsonDerivedType(typeof(ItemCountable), "countable")]
public class ShipItem
{
	public uint CardGUID;

	public GUICard ItemGUICard
	{
		get { return (GUICard)Game.Catalogue.FetchCard(this.CardGUID, CardView.GUI); }
	}
}
