using UnityEngine;

/// <summary>
/// One protocol on the game-server connection. A message starts with its ushort type.
/// </summary>
public abstract class BgoProtocol
{
	public readonly ProtocolID protocolID;

	protected BgoProtocol(ProtocolID protocolID)
	{
		this.protocolID = protocolID;
	}

	protected BgoProtocolWriter NewMessage()
	{
		return new BgoProtocolWriter();
	}

	protected void SendMessage(BgoProtocolWriter writer)
	{
		Game.ProtocolManager.SendMessage(this.protocolID, writer.ToArray());
	}

	/// <summary>
	/// Sends a message of the given type whose fields are the given uints.
	/// </summary>
	protected void SendRequest(ushort msgType, params uint[] values)
	{
		BgoProtocolWriter writer = NewMessage();
		writer.Write(msgType);
		foreach (uint value in values)
		{
			writer.Write(value);
		}
		SendMessage(writer);
	}

	public abstract void ParseMessage(ushort msgType, BgoProtocolReader br);

	protected void DebugAddMsg(object msg)
	{
		Debug.Log(this.protocolID + " protocol received " + msg);
	}
}
