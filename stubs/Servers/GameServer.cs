// Stand-in for the game's server: a plain replacement so the client can be run and tried; not the
// real server. Frame: Int32 length (bytes after it), byte protocol id, UInt16 message type, payload;
// little-endian, as BinaryWriter writes them.

using System.Net;
using System.Net.Sockets;
using System.Text;

public class GameServer
{
    private static readonly string[] ProtocolNames = { "Login", "Player", "Game", "Subscribe", "Community", "Notification" };

    private readonly int port;
    private readonly uint revision;
    private readonly List<NetworkStream> clients = new List<NetworkStream>();
    private readonly object logLock = new object();

    public GameServer(int port, uint revision)
    {
        this.port = port;
        this.revision = revision;
    }

    public void Start()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Log("game server listening on 127.0.0.1:" + port);
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    private void Serve(TcpClient client)
    {
        NetworkStream stream = client.GetStream();
        lock (clients)
        {
            clients.Add(stream);
        }
        Log("client connected");
        try
        {
            Send(stream, 0, 0, new byte[0]); // Login Hello
            byte[] head = new byte[4];
            while (ReadFully(stream, head, 4))
            {
                int length = BitConverter.ToInt32(head, 0);
                if (length < 3)
                {
                    Log("bad frame length " + length);
                    break;
                }
                byte[] body = new byte[length];
                if (!ReadFully(stream, body, length))
                {
                    break;
                }
                byte protocol = body[0];
                ushort type = BitConverter.ToUInt16(body, 1);
                byte[] payload = body[3..];
                Log("request protocol=" + ProtocolText(protocol) + " type=" + type + " payload=" + Convert.ToHexStringLower(payload));
                if (protocol == 0)
                {
                    HandleLogin(stream, type, payload);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
        {
        }
        lock (clients)
        {
            clients.Remove(stream);
        }
        client.Close();
        Log("client disconnected");
    }

    private void HandleLogin(NetworkStream stream, ushort type, byte[] payload)
    {
        if (type == 1) // Init
        {
            Send(stream, 0, 1, Build(w => w.Write(revision)));
        }
        else if (type == 2) // Player
        {
            try
            {
                BinaryReader r = new BinaryReader(new MemoryStream(payload), Encoding.UTF8);
                byte connectType = r.ReadByte();
                uint id = r.ReadUInt32();
                string name = r.ReadString();
                string session = r.ReadString();
                Log("login player connectType=" + connectType + " id=" + id + " name=" + name + " session=" + session);
            }
            catch (EndOfStreamException)
            {
                Log("login player payload too short");
            }
            DateTime now = DateTime.UtcNow;
            Send(stream, 0, 3, Build(w =>
            {
                w.Write(now.Year);
                w.Write(now.Month);
                w.Write(now.Day);
                w.Write(now.Hour);
                w.Write(now.Minute);
                w.Write(now.Second);
                w.Write(now.Ticks);
                w.Write(0u); // debug rights
            }));
        }
    }

    // Reads `<protocolId> <messageType> [payload hex]` lines and sends each as a frame to every client.
    public void ReadConsole()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            byte[] payload;
            if (parts.Length < 2 || !byte.TryParse(parts[0], out byte p) || !ushort.TryParse(parts[1], out ushort t)
                || !TryParseHex(string.Concat(parts.Skip(2)), out payload))
            {
                Log("bad input: " + line);
                continue;
            }
            List<NetworkStream> targets;
            lock (clients)
            {
                targets = new List<NetworkStream>(clients);
            }
            foreach (NetworkStream stream in targets)
            {
                try
                {
                    Send(stream, p, t, payload);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }
            Log("sent protocol=" + ProtocolText(p) + " type=" + t + " payload=" + Convert.ToHexStringLower(payload) + " clients=" + targets.Count);
        }
    }

    private static bool TryParseHex(string hex, out byte[] bytes)
    {
        try
        {
            bytes = Convert.FromHexString(hex);
            return true;
        }
        catch (FormatException)
        {
            bytes = null;
            return false;
        }
    }

    private static void Send(NetworkStream stream, byte protocol, ushort type, byte[] payload)
    {
        MemoryStream frame = new MemoryStream();
        BinaryWriter w = new BinaryWriter(frame);
        w.Write(1 + 2 + payload.Length);
        w.Write(protocol);
        w.Write(type);
        w.Write(payload);
        byte[] bytes = frame.ToArray();
        lock (stream)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    private static byte[] Build(Action<BinaryWriter> write)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        write(w);
        return m.ToArray();
    }

    private static bool ReadFully(Stream stream, byte[] buffer, int count)
    {
        int read = 0;
        while (read < count)
        {
            int n = stream.Read(buffer, read, count - read);
            if (n == 0)
            {
                return false;
            }
            read += n;
        }
        return true;
    }

    private static string ProtocolText(byte id)
    {
        return id < ProtocolNames.Length ? id + "(" + ProtocolNames[id] + ")" : id.ToString();
    }

    private void Log(string text)
    {
        lock (logLock)
        {
            Console.WriteLine(text);
        }
    }
}
