using Gui;

/// <summary>
/// The monthly sale of several ships, side by side.
/// </summary>
public class GuiShipSaleTriple : GuiDialog
{
	public readonly ShipSaleCard Card;

	public GuiShipSaleTriple(ShipSaleCard card)
	{
		this.Card = card;
	}
}
