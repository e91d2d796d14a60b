/*
 * A ship card: its tier and its immutable slots.
 */
using System.Collections.Generic;
using Paperdolls;

public class ShipCard : Card
{
	public byte Tier;
	public List<PaperdollServerData.ShipImmutableSlot> ImmutableSlots = new List<PaperdollServerData.ShipImmutableSlot>();
}
