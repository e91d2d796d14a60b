using Gui;

/// <summary>
/// The monthly sale of one ship.
/// </summary>
public class GuiShipSaleSingle : GuiDialog
{
	public readonly ShipSaleCard Card;

	public GuiShipSaleSingle(ShipSaleCard card)
	{
		this.Card = card;
	}
}
