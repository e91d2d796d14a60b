/*
 * Tests Me's hangar, Player and Party after a login, checking both their state and the protocol
 * frames they send. The constructor logs in first, so requests go out on the open connection and
 * each Receive gets them in the order they were made. AssertRequest reads one frame and checks
 * that every field is read, Received records the data of a bus message, and Level makes a space
 * level with GUI card 301, as a tournament if asked. The tests cover ship requests, player info
 * requests and subscriptions, online notices, medals and indicators, tagged names, anchoring,
 * party building, party requests and group jumps.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Me, Player, Party and the hangar as the start makes them, after login.
/// </summary>
public class PlayerDataTests : LoginTests
{
	public PlayerDataTests()
	{
		this.LogIn();
	}

	/// <summary>
	/// Checks the next request the server read: its protocol, type and uint fields.
	/// </summary>
	private void AssertRequest(byte protocol, ushort type, params uint[] fields)
	{
		var (p, t, payload) = this.Server.Receive();
		Assert.Equal((protocol, type), (p, t));
		foreach (uint field in fields)
		{
			Assert.Equal(field, payload.ReadUInt32());
		}
		// The position must reach the end, so a frame with more fields than the test lists fails
		// here.
		Assert.Equal(payload.BaseStream.Length, payload.BaseStream.Position);
	}

	/// <summary>
	/// The data of each message the bus hands on from now.
	/// </summary>
	protected static List<object> Received(Message message)
	{
		// The list fills only with messages sent after this call.
		var received = new List<object>();
		FacadeFactory.GetInstance().AddMessageHandler(message, received.Add);
		return received;
	}

	private static SpaceLevel Level(bool tournament = false)
	{
		var level = new GameObject("level").AddComponent<SpaceLevel>();
		level.IsTournament = tournament;
		level.Card = (GUICard)Game.Catalogue.FetchCard(301, CardView.GUI);
		return level;
	}

	[Fact]
	public void TheHangarKeepsItsShipsAndSendsTheShipRequests()
	{
		PlayerHangar hangar = Game.Me.Hangar;
		int changed = 0;
		hangar.OnActiveShipChanged = () => changed++;
		hangar._AddShip(new HangarShip(1, 100));
		hangar._AddShip(new HangarShip(2, 101) { IsUpgraded = true });
		hangar._SetActiveShip(1);
		// The callback has run once after _SetActiveShip; adding another ship with id 1 then
		// replaces it, also as the active ship.
		Assert.Equal(1, changed);
		var replacement = new HangarShip(1, 102);
		hangar._AddShip(replacement);
		Assert.Same(replacement, hangar.ActiveShip);
		Assert.Equal((2, 1), (hangar.ShipCount, hangar.UpgradeShipCount));

		// Select sends the ship id as a ushort, AddShip sends the card as a uint on protocol 1
		// type 2, and Upgrade sends type 3 with the id.
		hangar.SelectShip(hangar[2]);
		hangar.AddShip(101);
		hangar.UpgradeShip(hangar[1]);
		var (_, _, select) = this.Server.Receive();
		Assert.Equal(2, select.ReadUInt16());
		this.AssertRequest(1, 2, 101);
		var (_, type, upgrade) = this.Server.Receive();
		Assert.Equal((3, 1), (type, upgrade.ReadUInt16()));

		hangar._RemoveShip(2);
		Assert.Null(hangar[2]);
		hangar.Clear();
		Assert.Equal(0, hangar.ShipCount);
		Assert.Null(hangar.ActiveShip);
	}

	[Fact]
	public void APlayerAsksOnlyForNewBitsAndStoresWhatTheServerSends()
	{
		Player apollo = Game.Players.GetPlayer(42);
		// GetPlayer hands back the same player for the same id.
		Assert.Same(apollo, Game.Players.GetPlayer(42));
		List<object> titles = Received(Message.PlayersTitleChanged);
		apollo.Request(Player.InfoType.Name | Player.InfoType.Level);
		apollo.Request(Player.InfoType.PartyMemberRequest);
		apollo._SetName("Jonas");
		apollo.Request(Player.InfoType.Name);
		apollo.Subscribe(Player.InfoType.PartyMemberSubscription);
		apollo.Subscribe(Player.InfoType.FriendWindowInfo);
		apollo.Unsubscribe(Player.InfoType.Level | Player.InfoType.Name);
		// The six frames follow the six calls in order, on protocol 3: type 1 for each Request, 2
		// for each Subscribe and 3 for Unsubscribe, each with the id and a mask; the second
		// Subscribe sends a mask of 0.
		this.AssertRequest(3, 1, 42, 65);
		this.AssertRequest(3, 1, 42, 274);
		this.AssertRequest(3, 1, 42, 1);
		this.AssertRequest(3, 2, 42, 336);
		this.AssertRequest(3, 2, 42, 0);
		this.AssertRequest(3, 3, 42, 64);

		apollo._SetTitle(200);
		apollo._SetShips("Nightingale", new uint[] { 100, 102 });
		apollo._SetLocation(GameLocation.Space, 301, 302);
		// Title card 200 reads Ace, and the title change message carries player 42.
		Assert.Equal("Ace", apollo.Title);
		Assert.Equal(new object[] { apollo }, titles);
		Assert.Equal(3, apollo.ShipCards[1].Tier);
		Assert.Equal(("Helios", "Hangar Deck"), (apollo.Sector.Name, apollo.Room.Name));
		Assert.True(apollo.Online);
		// A title change of Me, 1001, is not announced, so titles keeps its one entry.
		Game.Players.GetPlayer(1001)._SetTitle(200);
		Assert.Single(titles);
	}

	[Fact]
	public void AnOnlineChangeOfAFriendAndWingmateWritesBothNotices()
	{
		Player apollo = Game.Players.GetPlayer(42);
		apollo._SetName("Jonas");
		Game.Me.Friends._AddFriend(apollo);
		Game.Me.Guild.Players.Add(apollo);
		// Player 42 is both friend and guild member, so each change writes two lines; the repeated
		// Space location and Me's own change write none.
		apollo._SetLocation(GameLocation.Space, 301, 302);
		apollo._SetLocation(GameLocation.Space, 301, 302);
		apollo._SetLocation(GameLocation.Unknown, 0, 0);
		Game.Players.GetPlayer(1001)._SetLocation(GameLocation.Space, 301, 302);
		Assert.Equal(new[]
		{
			"[System] Your friend Jonas is now online.", "[System] Your wingmate Jonas is now online.",
			"[System] Your friend Jonas has gone offline.", "[System] Your wingmate Jonas has gone offline."
		}, Game.ChatStorage.History.FindAll(l => l.StartsWith("[System]")));
	}

	[Fact]
	public void MedalsNemesisAndIndicatorsRaiseTheirMessageOnlyOnAChange()
	{
		Player apollo = Game.Players.GetPlayer(42);
		List<object> changes = Received(Message.PlayersMedalsChanged);
		// Only a change raises the message, so the repeated calls add nothing.
		apollo._SetMedals(PvpMedal.None, TournamentMedal.None, KillerMedal.None, AssistMedal.None);
		apollo._SetMedals((PvpMedal)1, TournamentMedal.None, KillerMedal.None, AssistMedal.None);
		apollo._SetMedals((PvpMedal)1, TournamentMedal.None, KillerMedal.None, AssistMedal.None);
		apollo.Nemesis = true;
		apollo.Nemesis = true;
		// Indicators are bit flags: 6 holds 2 and 4, so after 2 is removed the check for 6 is
		// false.
		apollo.AddTournamentIndicator((TournamentIndicator)6);
		Assert.True(apollo.HasTournamentIndicator((TournamentIndicator)2));
		apollo.RemoveTournamentIndicator((TournamentIndicator)2);
		Assert.False(apollo.HasTournamentIndicator((TournamentIndicator)6));
		Level(tournament: true);
		// In a tournament level the PvP medal stays None.
		apollo._SetMedals((PvpMedal)1, TournamentMedal.None, KillerMedal.None, AssistMedal.None);
		Assert.Equal(PvpMedal.None, apollo.PvpMedal);
		Game.Players.GetPlayer(1001).Nemesis = true;
		Assert.Equal(5, changes.Count);
	}

	[Fact]
	public void TaggedNamesAndAnchoringHideAndShowTheShip()
	{
		Player apollo = Game.Players.GetPlayer(42);
		// With both roles set, the developer tag is used.
		apollo.Roles = BgoAdminRoles.Mod | BgoAdminRoles.Developer;
		Assert.Equal("(DEV) Jonas", apollo.GetTaggedName("Jonas"));
		apollo.Roles = BgoAdminRoles.Mod;
		Assert.Equal("(MOD) Jonas", apollo.GetTaggedName("Jonas"));

		var ship = new PlayerShip();
		ship.SetModel(new GameObject("viper"));
		// Anchoring before the ship is set leaves it shown; setting the ship then hides its root,
		// and Unanchor shows it again.
		apollo.AnchorTo(7);
		Assert.True(ship.Root.gameObject.activeSelf);
		apollo.SetPlayerShip(ship);
		Assert.False(ship.Root.gameObject.activeSelf);
		Assert.True(apollo.IsAnchored);
		apollo.Unanchor();
		Assert.True(ship.Root.gameObject.activeSelf);
	}

	[Fact]
	public void SetPartyBuildsTheMembersAndClearsTheOldParty()
	{
		Party party = Game.Me.Party;
		List<object> statusChanges = Received(Message.PlayerChangedPartyStatus);
		// Leader 7 and members 8 and Me, with 8 anchored; Members holds 7 and 8 only, and each of
		// them gets requests of types 1, 2 and 4.
		party.SetParty(7, new uint[] { 8, 1001 }, new HashSet<uint> { 8 });
		Assert.Equal(new uint[] { 7, 8 }, new List<Player>(party.Members).ConvertAll(p => p.ServerID));
		Assert.Equal((2, 8u, 7u), (statusChanges.Count, new List<uint>(party.Anchored.Keys)[0], party.NonAnchored[0]));
		foreach (uint id in new uint[] { 7, 8 })
		{
			this.AssertRequest(3, 1, id, 339);
			this.AssertRequest(3, 2, id, 336);
			this.AssertRequest(3, 4, id);
		}
		Assert.True(party.IsIdMemberOrMe(1001) && party.IsIdMemberOrMe(8) && !party.IsIdMemberOrMe(9));
		Assert.False(party.IsLeader);
		Assert.Null(party.GetGroupJumpParty());

		Game.Me.Friends._AddFriend(Game.Players.GetPlayer(8));
		// Leaving the party sends each former member an unsubscribe and a type 5 request; 8, now a
		// friend, gets a different unsubscribe mask from 7.
		party.SetParty(Party.NO_PARTY, new uint[0], new HashSet<uint>());
		this.AssertRequest(3, 3, 7, 336);
		this.AssertRequest(3, 5, 7);
		this.AssertRequest(3, 3, 8, 16);
		this.AssertRequest(3, 5, 8);
		// Status changes rise from 2 to 4.
		Assert.Equal(4, statusChanges.Count);
		Assert.False(party.HasParty);
		Assert.Empty(party.Anchored);
	}

	[Fact]
	public void PartyRequestsAndALeadersArenaAndJumpParty()
	{
		Party party = Game.Me.Party;
		Player helo = Game.Players.GetPlayer(7);
		helo._SetName("Oren");
		party.Invite(helo);
		// After 20 s the invite is sent again; no lapse is logged 20 s after the second invite,
		// but one is 30.5 s after it.
		Run(20f);
		party.Invite(helo);
		party.Dismiss(helo);
		party.inGroupJump = true;
		// Leave also turns off inGroupJump.
		party.Leave();
		party.AppointLeader(helo);
		this.AssertRequest(4, 1, 7);
		this.AssertRequest(4, 1, 7);
		this.AssertRequest(4, 2, 7);
		this.AssertRequest(4, 3);
		this.AssertRequest(4, 4, 7);
		Assert.False(party.inGroupJump);
		Run(20f);
		Assert.DoesNotContain(this.Logs, l => l.Contains("lapsed"));
		Run(10.5f);
		Assert.Contains("Party invite to Oren lapsed", this.Logs);

		Game.Me.Hangar._AddShip(new HangarShip(1, 102));
		Game.Me.Hangar._SetActiveShip(1);
		helo._SetShips("Frigate", new uint[] { 101 });
		Game.Players.GetPlayer(8)._SetShips("Scout", new uint[] { 100 });
		// Me, 1001, leads, and both members have ships, so ArenaSuitable holds.
		party.SetParty(1001, new uint[] { 7, 8 }, new HashSet<uint>());
		Assert.True(party.IsLeader && party.ArenaSuitable);
		Level();
		// Only the member placed in sector 301, once a level with that card exists, is in the
		// group jump party.
		helo._SetLocation(GameLocation.Space, 301, 302);
		Assert.Equal(new[] { helo }, party.GetGroupJumpParty());
	}
}
