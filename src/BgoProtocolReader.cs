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
	/// A UInt16 count, then that many UInt32s.
	/// </summary>
	public List<uint> ReadUInt32List()
	{
		var list = new List<uint>();
		for (int count = this.ReadUInt16(); count > 0; count--)
		{
			list.Add(this.ReadUInt32());
		}
		return list;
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
	/// A UInt16 count, then per task its byte type, UInt32 progress and UInt32 goal.
	/// </summary>
	public List<SectorEventTask> ReadEventTaskList()
	{
		var tasks = new List<SectorEventTask>();
		for (int count = this.ReadUInt16(); count > 0; count--)
		{
			tasks.Add(new SectorEventTask(this.ReadByte(), this.ReadUInt32(), this.ReadUInt32()));
		}
		return tasks;
	}
}
