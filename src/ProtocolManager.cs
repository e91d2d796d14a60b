/*
 * Keeps one TCP connection to the game server and the protocols registered by id. SendMessage
 * prefixes a protocol's message with its length and id byte and writes it. Update drains the
 * socket into a shared byte buffer and parses whole frames off its front, handing each frame to
 * its protocol. A partial frame stays buffered until later Update calls complete it, and Connect
 * clears the buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// The game-server connection. A frame is an Int32 length of what follows, the protocol id byte,
/// the ushort message type and the payload, little-endian.
/// </summary>
public class ProtocolManager
{
	private readonly Dictionary<ProtocolID, BgoProtocol> protocols = new Dictionary<ProtocolID, BgoProtocol>();
	private readonly List<byte> buffer = new List<byte>();
	private TcpClient client;

	public bool IsConnected
	{
		get { return this.client != null && this.client.Connected; }
	}

	public void RegisterProtocol(BgoProtocol protocol)
	{
		this.protocols[protocol.protocolID] = protocol;
	}

	public BgoProtocol GetProtocol(ProtocolID id)
	{
		BgoProtocol protocol;
		this.protocols.TryGetValue(id, out protocol);
		return protocol;
	}

	public void Connect(string host, int port)
	{
		try
		{
			this.client = new TcpClient(host, port);
			this.buffer.Clear();
			Debug.Log("Connected to game server " + host + ":" + port);
		}
		catch (SocketException exc)
		{
			this.client = null;
			Debug.LogError("Cannot connect to game server " + host + ":" + port + ": " + exc.Message);
		}
	}

	public void Disconnect(string message)
	{
		if (this.client != null)
		{
			this.client.Close();
			this.client = null;
		}
		Debug.Log("Disconnected: " + message);
	}

	public void SendMessage(ProtocolID id, byte[] message)
	{
		if (!this.IsConnected)
		{
			// Messages sent while disconnected are dropped without notice.
			return;
		}

		var frame = new MemoryStream();
		var writer = new BinaryWriter(frame);
		// The length counts the id byte and the message, not the four length bytes themselves: a
		// 6-byte message gives 7.
		writer.Write(1 + message.Length);
		writer.Write((byte)id);
		writer.Write(message);
		this.client.GetStream().Write(frame.ToArray(), 0, (int)frame.Length);
	}

	/// <summary>
	/// Reads what has arrived and hands each whole frame to its protocol.
	/// </summary>
	public void Update()
	{
		if (!this.IsConnected)
		{
			return;
		}

		NetworkStream stream = this.client.GetStream();
		while (stream.DataAvailable)
		{
			var chunk = new byte[this.client.Available];
			int read = stream.Read(chunk, 0, chunk.Length);
			for (int i = 0; i < read; i++)
			{
				this.buffer.Add(chunk[i]);
			}
		}

		this.ParseFrames();
	}

	private void ParseFrames()
	{
		// The client check ends parsing if a handler called Disconnect.
		while (this.client != null && this.buffer.Count >= 4)
		{
			int length = BitConverter.ToInt32(this.buffer.GetRange(0, 4).ToArray(), 0);
			// Example: a length of 7 needs 11 buffered bytes; with 10 buffered, the frame waits.
			if (this.buffer.Count < 4 + length)
			{
				return;
			}

			byte[] frame = this.buffer.GetRange(4, length).ToArray();
			this.buffer.RemoveRange(0, 4 + length);

			var id = (ProtocolID)frame[0];
			ushort msgType = BitConverter.ToUInt16(frame, 1);
			BgoProtocol protocol = this.GetProtocol(id);
			if (protocol == null)
			{
				Debug.LogError("Message for unknown protocol " + id);
				// The frame is already removed, so an unknown id cannot stall the buffer.
				continue;
			}

			// frame[3..] skips the id byte and the two type bytes, so the reader sees only the
			// payload.
			protocol.ParseMessage(msgType, new BgoProtocolReader(frame[3..]));
		}
	}
}
