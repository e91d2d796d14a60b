// Stand-in for the game's chat server: a plain replacement so the client's chat can be run and tried;
// not the real server. The client sends UTF-8 lines ending in "\n"; the server's lines end in '#'.
// '%' separates the code from its parts and '@' the parameters. Room ids: fleet local 1, fleet
// global 2, system local 3, system global 4, open local 5, open global 6.
//   bu%-1%<name>@<id>@...          login        -> bv%<id>%#
//   bx%-1                          room list    -> by%1@2%# (fleet) and ca%3@4@5@6%# (system, open);
//                                                  the client is in rooms 3-6 from then on
//   bz%-1%<room>@                  joins a room
//   a%<room>%<text>@               room text    -> a%<room>%<name>@<text>%# to every client in the room
//   a%<room>%/w <user> <text>@     whisper      -> wt%<name>@<text>%# to the user and wy%<user>@<text>%#
//                                                  to the sender, or f%5%# if no such user is connected
// Lines the client also reads, never sent here: bw%1%# bw%2%# bw%3%# (login: authentication fail, IP
// ban, wrong version), bw%4%<end date>%# (login ban), am%/ac%<room>%<name>@<text>%# (moderator,
// clan-tagged text), wx%<name>@<text>%#, f%1..4%# (cannot whisper self, ban, kick, flood),
// cb%<squadron|wing|officers>_<n>@<room>%#, cc%<room>%# (dynamic room made, closed),
// ck%<reason>%# (kick), cn%<reason>%# (ban).

using System.Net;
using System.Net.Sockets;
using System.Text;

public class ChatServer
{
    private class Client
    {
        public NetworkStream Stream;
        public string Name = string.Empty;
        public readonly HashSet<int> Rooms = new HashSet<int>();
    }

    private readonly int port;
    private readonly List<Client> clients = new List<Client>();

    public ChatServer(int port)
    {
        this.port = port;
    }

    public void Start()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("chat server listening on 127.0.0.1:" + port);
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    private void Serve(TcpClient tcp)
    {
        Client client = new Client { Stream = tcp.GetStream() };
        lock (clients)
        {
            clients.Add(client);
        }
        Console.WriteLine("chat client connected");
        try
        {
            StreamReader reader = new StreamReader(client.Stream, Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                Console.WriteLine("chat request from " + client.Name + ": " + line);
                try
                {
                    Handle(client, line.Split('%'));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
                {
                    Console.WriteLine("chat bad line: " + line);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
        }
        lock (clients)
        {
            clients.Remove(client);
        }
        tcp.Close();
        Console.WriteLine("chat client disconnected: " + client.Name);
    }

    private void Handle(Client client, string[] parts)
    {
        if (parts[0] == "bu")
        {
            string[] login = parts[2].Split('@');
            client.Name = login[0];
            Send(client, "bv%" + login[1] + "%#");
        }
        else if (parts[0] == "bx")
        {
            client.Rooms.UnionWith(new[] { 3, 4, 5, 6 });
            Send(client, "by%1@2%#");
            Send(client, "ca%3@4@5@6%#");
        }
        else if (parts[0] == "bz")
        {
            client.Rooms.Add(int.Parse(parts[2].TrimEnd('@')));
        }
        else if (parts[0] == "a")
        {
            int room = int.Parse(parts[1]);
            string text = parts[2].TrimEnd('@');
            if (text.StartsWith("/w "))
            {
                int space = text.IndexOf(' ', 3);
                string user = text.Substring(3, space - 3);
                text = text.Substring(space + 1);
                Client receiver;
                lock (clients)
                {
                    receiver = clients.Find(c => c.Name == user);
                }
                if (receiver == null)
                {
                    Send(client, "f%5%#");
                    return;
                }
                Send(receiver, "wt%" + client.Name + "@" + text + "%#");
                Send(client, "wy%" + user + "@" + text + "%#");
                return;
            }
            List<Client> members;
            lock (clients)
            {
                members = clients.FindAll(c => c.Rooms.Contains(room));
            }
            foreach (Client member in members)
            {
                Send(member, "a%" + room + "%" + client.Name + "@" + text + "%#");
            }
        }
    }

    private static void Send(Client client, string line)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(line);
        try
        {
            lock (client.Stream)
            {
                client.Stream.Write(bytes, 0, bytes.Length);
            }
            Console.WriteLine("chat sent to " + client.Name + ": " + line);
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
        }
    }
}
