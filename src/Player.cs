/*
 * Holds the client's copy of another player's (or the local player's) public data, filled in by
 * the server-driven _Set* methods. Request and Subscribe keep bitmasks of InfoType flags so that
 * only bits not already pending or subscribed are sent, and InfoReceived clears pending request
 * bits as data arrives. Setters that change visible state send facade messages for players other
 * than the local one. IsLoaded is tied through Depend to a ship-loaded flag that only
 * SetPlayerShip sets.
 */
using System;
using UnityEngine;

public class Player
{
	public enum InfoType: uint
	{
		Name				= 1 << 0,
		Faction				= 1 << 1,
		Avatar				= 1 << 2,
		Wing				= 1 << 3,
		Ships				= 1 << 4,
		[Obsolete("@deprecated: use Location instead")]
		Status				= 1 << 5,
		Level				= 1 << 6,
		Title				= 1 << 7,
		Location			= 1 << 8,
		Medal				= 1 << 9,
		Stats               = 1 << 10,
		Logout              = 1 << 11,
		[Obsolete("@deprecated: implemented in ZoneProtocol")]
		TournamentIndicator = 1 << 12,

		// Combos
		SpaceRequest				= Name | Faction | Wing | Ships | Level | Title | Medal, // 731
		ProfileRequest				= Name | Faction | Avatar | Wing | Ships | Level | Title | Medal, // 735
		PartyMemberRequest 			= Name | Faction | Ships | Level | Location, // 339
		FriendWindowInfo			= Level | Location, // 320
		PartyMemberSubscription     = Ships | Level | Location, // 336
		SpaceSubscription           = Wing | Level | Title | Medal // 712
	}

	public BgoAdminRoles Roles;

	/// <summary>
	/// Sends only the bits not already requested. For example, with Name and Level pending (65),
	/// PartyMemberRequest (339) sends 274: Faction, Ships and Location. The call is made even when
	/// no bits remain.
	/// </summary>
	public void Request(InfoType types)
	{
		var flags = (uint)types & ~requestSent;
		SubscribeProtocol.GetProtocol().RequestInfo(ServerID, flags);
		requestSent |= flags;
	}

	public void Subscribe(InfoType types)
	{
		var flags = (uint)types & ~subscriptions;
		SubscribeProtocol.GetProtocol().SubscribeInfo(ServerID, flags);
		subscriptions |= flags;
	}

	/// <summary>
	/// Sends only the bits that are currently subscribed, then clears them; Subscribe likewise
	/// sends only the bits not yet subscribed.
	/// </summary>
	public void Unsubscribe(InfoType types)
	{
		var flags = (uint)types & subscriptions;
		SubscribeProtocol.GetProtocol().UnsubscribeInfo(ServerID, flags);
		subscriptions &= ~flags;
	}

	private uint serverID;
	private uint requestSent;
	private uint subscriptions;
	private PlayerShip playerShip;

	public Flag IsLoaded;
	public Flag NameLoaded;
	
	public string Name = string.Empty;
	public string ShipName = string.Empty;
	public Faction Faction;
	public DateTime lastLogout;
	public AvatarDescription AvatarDesc;

	public uint guildId;
	public string guildName;
	public GuildRole GuildRole;
	public ShipCard[] ShipCards;
	
	public bool Online;

	public byte Level;
	public TitleCard ActiveTitleCard;

	/// <summary>
	/// The only setter that sets NameLoaded; it also sets IsLoaded, as _SetFaction does.
	/// </summary>
	public void _SetName (string name)
	{
		Name = name;
		InfoReceived(InfoType.Name);
		IsLoaded.Set();
		NameLoaded.Set();
	}
	
	public void _SetFaction (Faction faction)
	{
		this.Faction = faction;
		InfoReceived(InfoType.Faction);
		IsLoaded.Set();
	}

	public void _SetAvatar(AvatarDescription desc)
	{
		AvatarDesc = desc;
		InfoReceived(InfoType.Avatar);
	}
	
	public void _SetLevel(byte level)
	{
		Level = level;
		InfoReceived(InfoType.Level);
	}
	
	public void _SetLogout(DateTime logout)
	{
		lastLogout = logout;
		InfoReceived(InfoType.Logout);
	}

	/// <summary>
	/// Looks up the title card. For other players it adds a handler that sends PlayersTitleChanged
	/// once the card loads, because Title stays empty until then.
	/// </summary>
	public void _SetTitle(uint titleGUID)
	{
		ActiveTitleCard = (TitleCard)Game.Catalogue.FetchCard(titleGUID, CardView.Title);

		if(ActiveTitleCard != null && !IsMe)
		{
			ActiveTitleCard.IsLoaded.AddHandler(() => 
			{
				FacadeFactory.GetInstance().SendMessage(Message.PlayersTitleChanged, this);
			});
		}

		InfoReceived(InfoType.Title);
	}

	/// <summary>
	/// Rebuilds ShipCards to match the received GUID array, one fetched card per GUID, in order.
	/// </summary>
	public void _SetShips(string shipName, uint[] shipGUIDs)
	{
		ShipName = shipName;
		ShipCards = new ShipCard[shipGUIDs.Length];
		for(int i = 0; i < shipGUIDs.Length; ++i)
		{
			ShipCards[i] = (ShipCard)Game.Catalogue.FetchCard(shipGUIDs[i], CardView.Ship);
		}
		InfoReceived(InfoType.Ships);
	}

	/// <summary>
	/// For the local player the role goes to Game.Me's guild; for others a guild status message is
	/// sent instead.
	/// </summary>
	public void _SetWing (uint wingID, string wingName, GuildRole role)
	{
		guildId = wingID;
		guildName = wingName;
		GuildRole = role;
		
		if(IsMe)
		{
			Game.Me.Guild._SetGuildRole(role);
		} 
		else 
		{	
			FacadeFactory.GetInstance().SendMessage(Message.PlayerChangedGuildStatus, this);	
		}
		
		InfoReceived(InfoType.Wing);
	}
	
	/// <summary>
	/// Chat notices go out only for other players and only when the status actually changes; a
	/// player who is both friend and guildmate produces two notices.
	/// </summary>
	public void _SetOnlineStatus(bool newOnlineStatus)
	{
		if (!IsMe && Online != newOnlineStatus)
		{
			if(Game.Me.Friends.IsFriend(this))
			{
	            string chatMessage = newOnlineStatus ? Gui.BsgoLocalization.Get("%$bgo.chat.message_friend_joined%", Name) : Gui.BsgoLocalization.Get("%$bgo.chat.message_friend_left%", Name);
				Game.ChatStorage.SystemSays (chatMessage);
			}
		
			if(Game.Me.Guild != null && Game.Me.Guild.Players.Contains(this))
			{
	            string chatMessage = newOnlineStatus ? Gui.BsgoLocalization.Get("%$bgo.chat.message_guildmate_joined%", Name) : Gui.BsgoLocalization.Get("%$bgo.chat.message_guildmate_left%", Name);
				Game.ChatStorage.SystemSays (chatMessage);
			}
		}

		Online = newOnlineStatus;
		InfoReceived(InfoType.Status);
	}
	
	public GameLocation Location;
	public GUICard Sector;
	public GUICard Room;

	public void _SetLocation(GameLocation location, uint sectorGUID, uint roomGUID)
	{
		Location = location;
		Sector = (GUICard)Game.Catalogue.FetchCard(sectorGUID, CardView.GUI);
		Room = (GUICard)Game.Catalogue.FetchCard(roomGUID, CardView.GUI);
		// Any location other than Disconnect or Unknown counts as online.
		bool online = location != GameLocation.Disconnect && location != GameLocation.Unknown;
		_SetOnlineStatus(online);
		InfoReceived(InfoType.Location);
	}
	
	/// <summary>
	/// @brief set the medals for this player
	/// </summary>
	/// <param name="arena">combat medal</param>
	/// <param name="tournament">tournament event medal</param>
	/// <param name="killerMedal">significative k/d medal</param>
	/// <param name="assistMedal">significative assist score medal</param>
	public void _SetMedals(PvpMedal arena, TournamentMedal tournament, KillerMedal killerMedal, AssistMedal assistMedal)
	{
		// Inside a tournament the arena medal is stored as None. The dirty check runs against that
		// value, so a medal hidden this way does not cause a message on its own.
		var checkedArena = Game.Me.IsInsideTournament ? PvpMedal.None : arena;
		
		var dirty = (PvpMedal != checkedArena 
		         || TournamentMedal != tournament
		         || KillerMedal != killerMedal
		         || assistMedal != AssistMedal);
		
		PvpMedal = checkedArena;
		TournamentMedal = tournament;
		KillerMedal = killerMedal;
		AssistMedal = assistMedal;

		if (!IsMe && dirty)
		{
			FacadeFactory.GetInstance().SendMessage(Message.PlayersMedalsChanged, this);
		}
		InfoReceived(InfoType.Medal);
    }
	
	public PvpMedal PvpMedal { get; private set; }
	public TournamentMedal TournamentMedal { get; private set; }
	public KillerMedal KillerMedal { get; private set; }
	public AssistMedal AssistMedal { get; private set; }
	
	private bool nemesis;
	/// <summary>
	/// The setter sends PlayersMedalsChanged only for other players and only when the value
	/// changes.
	/// </summary>
	public bool Nemesis 
	{
		get { return nemesis; }
		set
		{
			var dirty = (nemesis != value);
			nemesis = value;
			
			if (!IsMe && dirty)
			{
				FacadeFactory.GetInstance().SendMessage(Message.PlayersMedalsChanged, this);
			}
		}
	}
	
	private TournamentIndicator tournamentIndicator;
	public TournamentIndicator TournamentIndicator 
	{ 
		get { return tournamentIndicator; }
		set
		{
			var dirty = (tournamentIndicator != value);
			tournamentIndicator = value;
			
			if (!IsMe && dirty)
			{
				FacadeFactory.GetInstance().SendMessage(Message.PlayersMedalsChanged, this);
			}
			InfoReceived(InfoType.TournamentIndicator);
		}
	}
	
	/// <summary>
	/// @brief addes a tornament indicator to this player
	/// </summary>
	/// <param name="ti">indicator</param>
	public void AddTournamentIndicator(TournamentIndicator ti)
	{
		// Goes through the property setter, so the change message and request clearing run as for
		// a direct assignment.
		TournamentIndicator = (TournamentIndicator)((byte)TournamentIndicator | (byte)ti);
	}
	
	/// <summary>
	/// @brief check if this player has this tornament indicator
	/// </summary>
	/// <param name="ti">the indicator to check</param>
	/// <returns></returns>
	public bool HasTournamentIndicator(TournamentIndicator ti)
	{
		// True only when every bit of ti is set, so a combined indicator requires all of its
		// parts.
		return ((byte)TournamentIndicator & (byte)ti) == (byte)ti;
	}
	
	/// <summary>
	/// @brief Determines whether this instance is the tournament leader.
	/// </summary>
	/// <returns><c>true</c> if this instance is tournament leader; otherwise, <c>false</c>.</returns>
	public bool IsTournamentLeader()
	{
		return (Game.TournamentLeader == serverID);
	}
	
	/// <summary>
	/// @brief removes a tornament indicator to this player
	/// </summary>
	/// <param name="ti">indicator</param>
	public void RemoveTournamentIndicator(TournamentIndicator ti)
	{
		TournamentIndicator = (TournamentIndicator)((byte)TournamentIndicator & ~(byte)ti);
	}
	
	public bool HasGuild
	{
		get {return guildId != 0; }
	}
	
	public string Guild
	{
		get 
		{ 
			if(!HasGuild) 
				return null;
			return guildName;
		}
	}

	/// <summary>
	/// Only one tag is applied, checked in the order developer, community manager, moderator, even
	/// when several roles are present.
	/// </summary>
	public string GetTaggedName(string origName)
	{
		if ((Roles & BgoAdminRoles.Developer) == BgoAdminRoles.Developer)
			return "(DEV) " + origName;

		if ((Roles & BgoAdminRoles.CommunityManager) == BgoAdminRoles.CommunityManager)
			return "(CM) " + origName;

		if ((Roles & BgoAdminRoles.Mod) == BgoAdminRoles.Mod)
			return "(MOD) " + origName;
		
		return origName;
	}
	
	public bool IsMe
	{
		get {return serverID == Game.Me.ServerID;}
	}
	
	public bool IsModerator
	{
		get { return (Roles & BgoAdminRoles.Mod) == BgoAdminRoles.Mod; }
	}

	/// <summary>
	/// True when this player's sector card matches the loaded level's card; false while either is
	/// missing.
	/// </summary>
	public bool IsSameSector
	{
		get
		{
		    var level = SpaceLevel.GetLevel();
			if (Sector != null && level != null)
			{
				return Sector.CardGUID == level.Card.CardGUID;
			}
			return false;
		}
	}

	/// <summary>
	/// Sends a selection request for every loaded player ship in the current level that belongs to
	/// this player.
	/// </summary>
	public void SetMyTarget()
	{
	    var level = SpaceLevel.GetLevel();
		if (level != null)
		{
			var playerShips = level.GetObjectRegistry().GetLoaded<PlayerShip>();
			foreach (var playerShip in playerShips)
			{
				if (playerShip.Player == this)
				{
					TargetSelector.SelectTargetRequest(playerShip, false);
				}
			}
		}
	}

	public uint ServerID
	{get {return serverID;}}
	
	public string Title
	{get {return ActiveTitleCard == null || !ActiveTitleCard.IsLoaded ? string.Empty : ActiveTitleCard.Name;}}
	
	public string Rank 
	{ 
		get 
		{
			const string faction_loc = "bgo.common.rank.";
			string faction_id = (Faction == Faction.Colonial) ? "colonial" : "cylon";
			return Gui.BsgoLocalization.GetForLevel(faction_loc + faction_id, Level);
		} 
	}
	
	public PlayerShip PlayerShip { get { return playerShip; } }
	
	/// <summary>
	/// Registers a handler that sets isPlayerShipLoaded when the ship's IsLoaded flag fires, then
	/// sets the ship's flag.
	/// </summary>
	public void SetPlayerShip(PlayerShip playerShip)
	{
		this.playerShip = playerShip;
		
		playerShip.IsLoaded.AddHandler(()=>
		{
			isPlayerShipLoaded.Set();
		});
		
		playerShip.IsLoaded.Set();
	}
	
	public SpaceSubscribeInfo Stats;
	
	private uint anchorTargetPlayerId = 0;
	private Flag isPlayerShipLoaded;
	
	/// <summary>
	/// Stores the carrier id and hides the ship through an IsLoaded handler, which needs PlayerShip
	/// to be set by then.
	/// </summary>
	public void AnchorTo(uint carrierId)
	{
		anchorTargetPlayerId = carrierId;
		IsLoaded.AddHandler(() =>
		{
			PlayerShip.ChangeVisibility(false, ChangeVisibilityReason.Anchor);
		});
		IsLoaded.Set();
	}
	
	/// <summary>
	/// Clears the anchor and shows the ship at once, using the Anchor reason so that only that
	/// visibility cause is lifted.
	/// </summary>
	public void Unanchor()
	{
		anchorTargetPlayerId = 0;
		PlayerShip.ChangeVisibility(true, ChangeVisibilityReason.Anchor);
	}
	
	public bool IsAnchored
	{
		get
		{
			return (anchorTargetPlayerId != 0);
		}
	}
	
	/// <summary>
	/// Clears the pending request bit so a later Request for the same info is sent again.
	/// </summary>
	private void InfoReceived(InfoType type)
	{
		requestSent &= ~(uint)type;
	}

	/// <summary>
	/// IsLoaded is made dependent on isPlayerShipLoaded before it is set; Stats is created with the
	/// same server id.
	/// </summary>
	public Player(uint serverID)
	{
		this.serverID = serverID;
		IsLoaded = new Flag();
		NameLoaded = new Flag();
		isPlayerShipLoaded = new Flag();
		
		IsLoaded.Depend(isPlayerShipLoaded);
		IsLoaded.Set();
		
		Stats = new SpaceSubscribeInfo(serverID);
	}
}
