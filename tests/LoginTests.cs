/*
 * Starts the client against FakeServer and walks it through the login protocol, protocol 0, for
 * the subclasses and for LoginJobTests. The constructor writes a copy of the settings with the
 * server's port and starts Game, whose first frame connects. Greet, LogIn and SendPlayerReply then
 * run the Hello, Init and Player exchange, each followed by a frame so the client has answered
 * before the test reads. LoginJobTests checks the login request, revision and error replies, queue
 * waits, unknown types, and frames split or joined on the wire.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The client started as the host starts it, against a loopback game server.
/// </summary>
public class LoginTests : EngineTest
{
	protected readonly FakeServer Server = new FakeServer();

	protected LoginTests()
	{
		string settings = Path.Combine(AppContext.BaseDirectory, "settings.txt");
		Game.SettingsPath = Path.GetTempFileName();
		// The listener binds port 0, so the port written here is whatever free port it got; the
		// chat host is moved to 127.0.0.2.
		File.WriteAllText(Game.SettingsPath, File.ReadAllText(settings).Replace("GameServerPort=27050", "GameServerPort=" + this.Server.Port).Replace("ChatServerHost=127.0.0.1", "ChatServerHost=127.0.0.2"));
		new GameObject("Game").AddComponent<Game>();
		Host.Frame(0.1f);
	}

	/// <summary>
	/// Sends Hello and answers the client's Init with the given revision.
	/// </summary>
	protected void Greet(uint revision = LoginLevel.SupportedRevision)
	{
		// Hello is protocol 0 type 0; the client answers with Init, type 1, and the reply carries
		// the revision that the client compares with the one it supports.
		this.Server.Send(0, 0);
		Host.Frame(0.1f);
		var (protocol, type, _) = this.Server.Receive();
		Assert.Equal((0, 1), (protocol, type));
		this.Server.Send(0, 1, w => w.Write(revision));
		Host.Frame(0.1f);
	}

	protected void LogIn()
	{
		this.Greet();
		// Drops the client's Player request, type 2, which LoginJobTests reads field by field.
		this.Server.Receive();
		this.SendPlayerReply();
	}

	protected void SendPlayerReply()
	{
		this.Server.Send(0, 3, w =>
		{
			// Six ints of date and time parts, then the server ticks and the rights, as the first
			// login test checks field by field.
			foreach (int part in new[] { 2026, 12, 14, 3, 4, 5 })
			{
				w.Write(part);
			}
			w.Write(638000000000000000L);
			w.Write(7u);
		});
		Host.Frame(0.1f);
	}

	public override void Dispose()
	{
		this.Server.Dispose();
		File.Delete(Game.SettingsPath);
		base.Dispose();
	}
}

public class LoginJobTests : LoginTests
{
	[Fact]
	public void TheStartConnectsAndLogsInWithTheSettings()
	{
		// The connection already exists from the constructor's frame.
		Assert.True(Game.ProtocolManager.IsConnected);
		this.Greet();
		var (protocol, type, player) = this.Server.Receive();
		Assert.Equal((0, 2), (protocol, type));
		// The Player request carries, in order, the connect type, the player id, the name and the
		// session code from the settings.
		Assert.Equal((byte)ConnectType.Standalone, player.ReadByte());
		Assert.Equal(1001u, player.ReadUInt32());
		Assert.Equal("Mira", player.ReadString());
		Assert.Equal("session-1001", player.ReadString());

		this.SendPlayerReply();
		Assert.True(LoginLevel.GetLevel().LoggedIn);
		Assert.Equal(new DateTime(2026, 12, 14, 3, 4, 5), Game.TimeSync.ServerDateTime);
		Assert.Equal(638000000000000000L, Game.TimeSync.ServerTicks);
		Assert.Equal(7u, DebugUtility.Rights);
		Assert.Contains("Funnel: LoginSuccessful", this.Logs);
	}

	[Fact]
	public void AWrongRevisionDisconnects()
	{
		// 4577 is one below the supported 4578, as the log text shows.
		this.Greet(4577);
		Assert.Contains(this.Logs, l => l.StartsWith("Disconnected: Wrong protocol rev.4577, support only rev.4578"));
		Assert.False(Game.ProtocolManager.IsConnected);
		Assert.True(this.Server.ClientClosed());
	}

	[Theory]
	[InlineData(2, "InvalidSessionCode")]
	[InlineData(9, "9")]
	public void AnErrorReplyDisconnectsWithTheErrorsName(byte error, string name)
	{
		// An error code with no name is logged by its number, as the case with 9 shows.
		this.Server.Send(0, 2, w => w.Write(error));
		Host.Frame(0.1f);
		Assert.Contains("Disconnected: Login Error\nType: " + name + "\n", this.Logs);
		Assert.Contains("Funnel: LoginFailed", this.Logs);
		Assert.False(Game.ProtocolManager.IsConnected);
	}

	[Fact]
	public void AWaitShowsTheQueueAndAnUnknownTypeIsLoggedWithItsPayloadUnread()
	{
		// Three frames arrive before one frame runs; the last wait wins, and the 30 s wait after
		// the unknown type 42 still reads right, so that frame's payload is passed over whole.
		this.Server.Send(0, 4, w => w.Write(90u));
		this.Server.Send(0, 42, w => w.Write(12345u));
		this.Server.Send(0, 4, w => w.Write(30u));
		Host.Frame(0.1f);
		Assert.Contains("Waiting in the login queue: 90 s", this.Logs);
		Assert.Contains("Unknown MessageType in Login protocol: 42", this.Logs);
		Assert.Equal(30u, LoginLevel.GetLevel().QueueWait);
	}

	[Fact]
	public void FramesSplitAcrossReadsOrSharingOneAreEachParsedWhole()
	{
		byte[] wait = FakeServer.Frame(0, 4, w => w.Write(90u));
		// The first 5 bytes are the 4-byte length and the protocol byte, so no frame is complete
		// and the wait stays 0; the rest then comes joined with a second frame, and both are
		// parsed.
		this.Server.SendRaw(wait[..5]);
		Host.Frame(0.1f);
		Assert.Equal(0u, LoginLevel.GetLevel().QueueWait);
		byte[] rest = wait[5..];
		this.Server.SendRaw([.. rest, .. FakeServer.Frame(0, 4, w => w.Write(60u))]);
		Host.Frame(0.1f);
		Assert.Contains("Waiting in the login queue: 90 s", this.Logs);
		Assert.Equal(60u, LoginLevel.GetLevel().QueueWait);
	}
}
