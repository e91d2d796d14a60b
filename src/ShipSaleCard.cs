/// <summary>
/// The monthly ship sale: the card guids of the ships on sale.
/// </summary>
public class ShipSaleCard : Card
{
	public uint[] ShipSales = new uint[0];
}
