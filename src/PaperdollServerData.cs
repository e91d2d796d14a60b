/*
 * An immutable ship slot from server data: slot id and ability.
 */
namespace Paperdolls
{
	public class PaperdollServerData
	{
		public class ShipImmutableSlot
		{
			public ushort SlotId;
			public ShipAbility Ability;
		}
	}
}
