// Stand-in for the game's server: a plain replacement so the client can be run and tried; not the
// real server. It runs the game server and the chat server (ChatServer.cs) on loopback.
//
// Usage: dotnet run -- [--port N] [--revision N] [--chat-port N]
//   --port N       game server port on 127.0.0.1 (default 27050)
//   --revision N   revision sent in the Login Init reply (default 4578)
//   --chat-port N  chat server port on 127.0.0.1 (default 27061)
//
// Standard input: each line `<protocolId> <messageType> [payload hex]` is sent as one frame to every
// connected client. Ids are decimal; the payload is hex digits (either case), spaces inside it are
// allowed and ignored, and it may be left out for an empty payload. Example: `2 7 0a00 0000`.
// End of standard input does not stop the server; it serves until killed.

int port = 27050;
uint revision = 4578;
int chatPort = 27061;
for (int i = 0; i < args.Length; i++)
{
    string arg = args[i];
    if ((arg == "--port" || arg == "--revision" || arg == "--chat-port") && i + 1 < args.Length)
    {
        string value = args[++i];
        if (arg == "--port" && int.TryParse(value, out int p) && p > 0 && p < 65536)
        {
            port = p;
            continue;
        }
        if (arg == "--revision" && uint.TryParse(value, out uint r))
        {
            revision = r;
            continue;
        }
        if (arg == "--chat-port" && int.TryParse(value, out int c) && c > 0 && c < 65536)
        {
            chatPort = c;
            continue;
        }
        Console.Error.WriteLine("bad value for " + arg + ": " + value);
        return 2;
    }
    Console.Error.WriteLine("unknown or incomplete argument: " + arg);
    Console.Error.WriteLine("usage: Servers [--port N] [--revision N] [--chat-port N]");
    return 2;
}

GameServer server = new GameServer(port, revision);
server.Start();
new ChatServer(chatPort).Start();
new Thread(server.ReadConsole) { IsBackground = true }.Start();
Thread.Sleep(Timeout.Infinite);
return 0;
