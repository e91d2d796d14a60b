public class ShipItem
{
	public uint CardGUID;
}
