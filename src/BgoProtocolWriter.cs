/*
 * A BinaryWriter into memory; ToArray returns its bytes for sending as one message.
 */
using System.IO;

public class BgoProtocolWriter : BinaryWriter
{
	public BgoProtocolWriter()
		: base(new MemoryStream())
	{
	}

	public byte[] ToArray()
	{
		return ((MemoryStream)this.OutStream).ToArray();
	}
}
