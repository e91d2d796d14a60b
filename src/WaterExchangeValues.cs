/// <summary>
/// Declares no members; instances carry only what object provides.
/// </summary>
public class WaterExchangeValues
{
}
