/// <summary>
/// A light ship card carrying only the deprecated ship role.
/// </summary>
public class ShipCardLight : Card
{
	public ShipRoleDeprecated ShipRoleDeprecated;
}
