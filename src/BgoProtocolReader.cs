using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BgoProtocolReader : BinaryReader
{
	public BgoProtocolReader(byte[] payload)
		: base(new MemoryStream(payload))
	{
	}

	/// <summary>
	/// A guid is a UInt32.
	/// </summary>
	public uint ReadGUID()
	{
		return this.ReadUInt32();
	}

	/// <summary>
	/// A list is a UInt16 count, then that many elements, each read by readElement.
	/// </summary>
	public List<T> ReadCounted<T>(Func<T> readElement)
	{
		var list = new List<T>();
		for (int count = this.ReadUInt16(); count > 0; count--)
		{
			list.Add(readElement());
		}
		return list;
	}

	public List<uint> ReadUInt32List()
	{
		return this.ReadCounted(this.ReadUInt32);
	}

	/// <summary>
	/// Three singles: x, y, z.
	/// </summary>
	public Vector3 ReadVector3()
	{
		return new Vector3(this.ReadSingle(), this.ReadSingle(), this.ReadSingle());
	}

	/// <summary>
	/// An Int64 of ticks, UTC.
	/// </summary>
	public DateTime ReadDateTime()
	{
		return new DateTime(this.ReadInt64(), DateTimeKind.Utc);
	}

	/// <summary>
	/// Per task its byte type, UInt32 progress and UInt32 goal.
	/// </summary>
	public List<SectorEventTask> ReadEventTaskList()
	{
		return this.ReadCounted(() => new SectorEventTask(this.ReadByte(), this.ReadUInt32(), this.ReadUInt32()));
	}
}
