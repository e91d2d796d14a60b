using System.IO;

public class BgoProtocolReader : BinaryReader
{
	public BgoProtocolReader(byte[] payload)
		: base(new MemoryStream(payload))
	{
	}
}
