using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// A loopback game server for one client, written and read in the client's frame format.
/// </summary>
public sealed class FakeServer : IDisposable
{
	private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	private TcpClient client;

	public FakeServer()
	{
		this.listener.Start();
	}

	public int Port
	{
		get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; }
	}

	private NetworkStream Stream
	{
		get
		{
			this.client ??= this.listener.AcceptTcpClient();
			this.client.ReceiveTimeout = 2000;
			return this.client.GetStream();
		}
	}

	public static byte[] Frame(byte protocol, ushort type, Action<BinaryWriter> payload = null)
	{
		var body = new MemoryStream();
		var writer = new BinaryWriter(body);
		writer.Write(protocol);
		writer.Write(type);
		payload?.Invoke(writer);
		var frame = new MemoryStream();
		new BinaryWriter(frame).Write((int)body.Length);
		body.WriteTo(frame);
		return frame.ToArray();
	}

	public void SendRaw(byte[] bytes)
	{
		this.Stream.Write(bytes, 0, bytes.Length);
		this.Stream.Flush();
		System.Threading.Thread.Sleep(20);
	}

	public void Send(byte protocol, ushort type, Action<BinaryWriter> payload = null)
	{
		this.SendRaw(Frame(protocol, type, payload));
	}

	/// <summary>
	/// Reads the next frame the client sent: its protocol id, type and a reader on its payload.
	/// </summary>
	public (byte, ushort, BinaryReader) Receive()
	{
		var reader = new BinaryReader(this.Stream);
		int length = reader.ReadInt32();
		byte protocol = reader.ReadByte();
		ushort type = reader.ReadUInt16();
		return (protocol, type, new BinaryReader(new MemoryStream(reader.ReadBytes(length - 3))));
	}

	public bool ClientClosed()
	{
		try
		{
			return this.Stream.Read(new byte[1], 0, 1) == 0;
		}
		catch (IOException)
		{
			return false;
		}
	}

	public void Dispose()
	{
		this.client?.Close();
		this.listener.Stop();
	}
}
