using System.Collections.Generic;

/// <summary>
/// Reads items: a byte kind (0 an item, 1 a countable), the UInt32 card guid and, for a countable,
/// its UInt32 count. A list is a UInt16 count, then its items.
/// </summary>
public static class ItemFactory
{
	public static ShipItem ReadItem(BgoProtocolReader br)
	{
		bool countable = br.ReadByte() == 1;
		uint cardGuid = br.ReadGUID();
		if (countable)
		{
			return new ItemCountable { CardGUID = cardGuid, Count = br.ReadUInt32() };
		}
		return new ShipItem { CardGUID = cardGuid };
	}

	public static List<T> ReadList<T>(BgoProtocolReader br) where T : ShipItem
	{
		return br.ReadCounted(() => (T)ReadItem(br));
	}
}
