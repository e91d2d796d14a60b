/*
 * Runs the client's chat against a TCP listener the test owns, speaking the chat's text protocol
 * directly: each server message is fields split by % and @ and ended by #, and each client message
 * arrives as a line. Helpers accept the client's connection, read its lines with a timeout, and
 * push server text followed by one engine frame so the client handles it; the login and join
 * helpers build on each other. Results are checked in the chat history and in what the game server
 * from LoginTests receives.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The chat as the start joins it, against a chat server of the test's own on 127.0.0.2 (where
/// LoginTests point the chat host) at the client's fixed port 27061, so a chat stand-in run by
/// hand on 127.0.0.1 is left alone.
/// </summary>
public class ChatTests : LoginTests
{
	private readonly TcpListener chat = new TcpListener(IPAddress.Parse("127.0.0.2"), 27061);
	private TcpClient client;
	private StreamReader reader;

	public ChatTests()
	{
		this.chat.Start();
		// showWelcomeMessage is private and static, so it lasts between tests; setting it to true
		// here lets every test expect the greeting again.
		typeof(ChatProtocol).GetField("showWelcomeMessage", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
	}

	private string Last
	{
		// The newest history line; ^1 is the last index.
		get { return Game.ChatStorage.History[^1]; }
	}

	private void Accept()
	{
		this.client = this.chat.AcceptTcpClient();
		// A read that gets no line within two seconds fails the test instead of hanging, and
		// NoDelay sends each short write at once.
		this.client.ReceiveTimeout = 2000;
		this.client.NoDelay = true;
		this.reader = new StreamReader(this.client.GetStream(), Encoding.UTF8);
	}

	private string Line()
	{
		return this.reader.ReadLine();
	}

	private void Send(string text)
	{
		this.client.GetStream().Write(Encoding.UTF8.GetBytes(text));
		// The pause lets the bytes arrive before the frame in which the client reads and parses
		// them; the history checks that follow rely on that frame.
		System.Threading.Thread.Sleep(20);
		Host.Frame(0.1f);
	}

	private void ChatLogIn()
	{
		// LogIn sets up the game session first; the client then connects here and opens with its
		// hello line, and the server's bv for id 1001 makes it answer bx%-1.
		this.LogIn();
		this.Accept();
		Assert.Equal("bu%-1%Mira@1001@chat-1001@1@en@noclan@2.3.0@0@2@1", this.Line());
		this.Send("bv%1001%#");
		Assert.Equal("bx%-1", this.Line());
	}

	private void Join()
	{
		this.ChatLogIn();
		// by lists the fleet room ids, so the client joins rooms 1 and 2 in that order; ca sets
		// the other room ids, and Open Local text and whispers later go to the third of them.
		this.Send("by%1@2%#ca%3@4@5@6%#");
		Assert.Equal("bz%-1%1@", this.Line());
		Assert.Equal("bz%-1%2@", this.Line());
	}

	private static Chat.ChannelName Channel(string name)
	{
		// Turns a theory's channel name into the ChannelName static field of that name, by
		// reflection.
		return (Chat.ChannelName)typeof(Chat.ChannelName).GetField(name).GetValue(null);
	}

	[Fact]
	public void LoginGreetsOnceARunTellsTheGameServerAndJoinsTheFleetRooms()
	{
		this.Join();
		// After a good chat login the game server gets protocol 4, type 5, with the chat name.
		var (protocol, type, data) = this.Server.Receive();
		Assert.Equal((4, 5, "chat-1001"), (protocol, type, data.ReadString()));
		// A second login in the same run: the hello line is read and discarded, and the history
		// still holds a single Greetings line.
		Game.ChatProtocol.Disconnect();
		Game.ChatProtocol.Connect("Mira", 1001);
		this.Accept();
		this.Line();
		this.Send("bv%1001%#");
		Assert.Single(Game.ChatStorage.History, l => l.StartsWith("[Greetings] "));
	}

	[Fact]
	public void AFailedLoginTellsTheGameServerAndAFailedConnectionWritesItsNotices()
	{
		this.ChatLogIn();
		this.Server.Receive();
		// bw is a failed login; the game server then gets type 6 in place of 5.
		this.Send("bw%1%#");
		var (protocol, type, data) = this.Server.Receive();
		Assert.Equal((4, 6, "chat-1001"), (protocol, type, data.ReadString()));
		Game.ChatProtocol.Disconnect();
		// With the listener stopped the connect fails and writes two notices, the unreachable one
		// followed by the exception text.
		this.chat.Stop();
		Game.ChatProtocol.Connect("Mira", 1001);
		Assert.Equal("[Danger] The chat server cannot be reached.", Game.ChatStorage.History[^2]);
		Assert.StartsWith("[Danger] Exception happened: ", this.Last);
	}

	[Fact]
	public void RoomTextGoesOutEncodedAndComesBackDecodedUnderItsChannelUnlessIgnored()
	{
		this.Join();
		// Each reserved character goes out as a word: % as MSG_SEPERATOR, @ as PARAM_SEPERATOR, |
		// as ATRIBUTE_SEPERATOR, } as OBJECT_SEPERATOR and # as LINE_SEPERATOR; Open Local text
		// goes to room 5 and ends with @, and the same words are turned back when the line
		// returns.
		Game.ChatProtocol.SendText("a%b@c|d}e#f", Chat.ChannelName.OpenLocal);
		Assert.Equal("a%5%aMSG_SEPERATORbPARAM_SEPERATORcATRIBUTE_SEPERATORdOBJECT_SEPERATOReLINE_SEPERATORf@", this.Line());
		this.Send("a%5%Mira@aMSG_SEPERATORbPARAM_SEPERATORcATRIBUTE_SEPERATORdOBJECT_SEPERATOReLINE_SEPERATORf%#");
		Assert.Equal("[Open Local] Mira: a%b@c|d}e#f", this.Last);
		// A line from an ignored sender leaves the history unchanged.
		Game.Me.Friends._AddIgnored("Nils");
		this.Send("a%3%Nils@hi%#");
		Assert.Equal("[Open Local] Mira: a%b@c|d}e#f", this.Last);
	}

	[Theory]
	[InlineData("Squadron", "[Squadron] [System] You are not in a squadron.")]
	[InlineData("Wing", "[Wing] [System] You are not in a wing.")]
	[InlineData("Officer", "[Wing] [System] You are not a wing officer.")]
	[InlineData("OpenGlobal", "[System] The Open Global channel is unavailable.")]
	[InlineData("FleetLocal", "[Ouch] You lack the radio to send on the fleet channels.")]
	public void AChannelWithNoRoomOrAFleetChannelWithNoRadioGivesItsNotice(string channel, string notice)
	{
		this.ChatLogIn();
		// The fleet list holds only room 1 and the room list leaves its fourth id empty, so there
		// is no Open Global room and no squadron, wing or officer room yet.
		this.Send("by%1@%#ca%3@4@5@%#");
		Game.ChatProtocol.SendText("hi", Channel(channel));
		Assert.Equal(notice, this.Last);
		// With a radio in the hold the fleet text is sent; the server reads the join of room 1,
		// then the text for room 1.
		Game.Me.Hold._Add(new ItemCountable { Count = 1, Card = new ShipConsumableCard { Key = "consumable_radio" } });
		Game.ChatProtocol.SendText("hi", Chat.ChannelName.FleetLocal);
		Assert.Equal("bz%-1%1@", this.Line());
		Assert.Equal("a%1%hi@", this.Line());
	}

	[Fact]
	public void WhispersGoOutThroughARoomAndComeIn()
	{
		this.ChatLogIn();
		Game.ChatProtocol.SendTextWhisper("Jonas", "hi", Chat.ChannelName.OpenLocal);
		// No whisper can go out before ca has given the rooms.
		Assert.Equal("[System] You cannot whisper now.", this.Last);
		this.Send("ca%3@4@5@6%#");
		Game.ChatProtocol.SendTextWhisper("Jonas", "hi there", Chat.ChannelName.OpenLocal);
		// A whisper goes out as a /w command in the Open Local room; wy echoes it back as sent,
		// and wt brings one in, with MSG_SEPERATOR decoded to %.
		Assert.Equal("a%5%/w Jonas hi there@", this.Line());
		this.Send("wy%Jonas@hi there%#");
		Assert.Equal("[Whisper] Mira to Jonas: hi there", this.Last);
		this.Send("wt%Jonas@yoMSG_SEPERATOR%#");
		Assert.Equal("[Whisper] Jonas: yo%", this.Last);
		Assert.Equal("Jonas", Game.ChatProtocol.lastUserWhispered);
	}

	[Fact]
	public void DynamicRoomsOpenAndCloseAndDisconnectStopsTheChat()
	{
		this.Join();
		// cb opens a room by name and id: squadron_17 becomes room 40, wing_3 room 41 and
		// officers_3 room 42.
		this.Send("cb%squadron_17@40%#cb%wing_3@41%#cb%officers_3@42%#");
		Game.ChatProtocol.SendText("s", Chat.ChannelName.Squadron);
		Game.ChatProtocol.SendText("w", Chat.ChannelName.Wing);
		Game.ChatProtocol.SendText("o", Chat.ChannelName.Officer);
		Assert.Equal(new[] { "a%40%s@", "a%41%w@", "a%42%o@" }, new[] { this.Line(), this.Line(), this.Line() });
		// cc closes room 40, so Squadron text has no room again; ck with an empty reason kicks
		// with the notice's default reason.
		this.Send("cc%40%#ck%%#");
		Assert.Equal("[Ouch] You have been kicked from the chat. Reason: none given", this.Last);
		Game.ChatProtocol.SendText("s", Chat.ChannelName.Squadron);
		Assert.Equal("[Squadron] [System] You are not in a squadron.", this.Last);
		// After Disconnect, sending gives the unavailable notice, the test's reader reaches the
		// end of the stream (null), and no NullReferenceException is logged.
		Game.ChatProtocol.Disconnect();
		Host.Frame(0.1f);
		Game.ChatProtocol.SendText("hi", Chat.ChannelName.OpenLocal);
		Assert.Equal("[Danger] The chat is unavailable.", this.Last);
		Assert.Null(this.Line());
		Assert.DoesNotContain(this.Logs, l => l.StartsWith("NullReferenceException"));
	}

	[Fact]
	public void LinesSplitAcrossReadsOrSharingOneAreEachParsedWhole()
	{
		this.Join();
		int count = Game.ChatStorage.History.Count;
		// A line with no # yet stays buffered and adds nothing; the rest arrives with a NUL byte,
		// which the parsed text drops, and a second line in the same read is parsed as well.
		this.Send("a%5%Jonas@h");
		Assert.Equal(count, Game.ChatStorage.History.Count);
		this.Send("i\0%#a%5%Jonas@again%#");
		Assert.Equal(new[] { "[Open Local] Jonas: hi", "[Open Local] Jonas: again" }, Game.ChatStorage.History.GetRange(count, 2));
	}

	[Theory]
	[InlineData("bw%2%#", "[Danger] Your IP address has been banned from the chat.")]
	[InlineData("bw%3%#", "[Danger] The chat version is incorrect.")]
	[InlineData("bw%4%2027-01-01%#", "[System] The ban expires on 2027-01-01.")]
	[InlineData("am%5%Adama@Hold%#", "[Open Local] [Moderator] Adama: Hold")]
	[InlineData("ac%5%[CIC]Adama@Hi%#", "[Open Local] [CIC]Adama: Hi")]
	[InlineData("wx%Adama@Hi%#", "[Whisper] Adama: Hi")]
	[InlineData("f%1%#", "[Ouch] You cannot whisper to yourself.")]
	[InlineData("f%2%#", "[Ouch] You have been banned from the chat.")]
	[InlineData("f%3%#", "[System] Your message has been declined.")]
	[InlineData("f%4%#", "[System] You are flooding the chat.")]
	[InlineData("f%5%#", "[Ouch] There is no such player.")]
	[InlineData("cn%spam%#", "[Ouch] You have been banned from the chat. Reason: spam")]
	[InlineData("cb%fleet_2@9%#", "[Danger] Incorrect room name: fleet")]
	[InlineData("f%6%#", null)]
	[InlineData("a%x%Jonas@hi%#", null)]
	[InlineData("a%5%Jonas%#", null)]
	[InlineData("by%1@x%#", null)]
	public void EachServerLineGivesItsNoticeAndMalformedOnesAreDropped(string line, string notice)
	{
		this.Join();
		int count = Game.ChatStorage.History.Count;
		this.Send(line);
		// A null notice means the line is malformed or unknown and must add nothing: a non-numeric
		// room, a missing text field, a non-numeric fleet id, or an f code without a notice.
		if (notice == null)
			Assert.Equal(count, Game.ChatStorage.History.Count);
		else
			Assert.Equal(notice, this.Last);
	}

	public override void Dispose()
	{
		// Shuts down in reverse order of setup: first the client's chat, then the test's socket
		// and listener, then the engine state in the base class.
		Game.ChatProtocol.Disconnect();
		this.client?.Close();
		this.chat.Stop();
		base.Dispose();
	}
}
