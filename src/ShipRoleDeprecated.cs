/// <summary>
/// Byte-sized deprecated ship role: none or carrier.
/// </summary>
public enum ShipRoleDeprecated : byte
{
	None,
	Carrier
}
