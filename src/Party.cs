/*
 * Keeps the client's view of the player's party. Server updates arrive through SetParty, which
 * first tears down the old state in ClearParty and then rebuilds the member list, info
 * subscriptions and carrier anchoring lists. Invite, Dismiss, Leave and AppointLeader only send
 * requests; the membership they change comes back through SetParty. The member list never contains
 * the local player, who is looked up through Game.Me instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Party
{
    public const uint NO_PARTY = 0;

	private const float INVITE_RANGE_LIMIT = 1000f;
	
	/// <summary>
	/// Anchored is keyed by the server IDs of carriers (listed members, and the local player when a
	/// carrier), and NonAnchored holds the IDs of the other members; ClearParty empties both.
	/// </summary>
	public readonly Dictionary<uint, List<uint>> Anchored = new Dictionary<uint, List<uint>>();
	public readonly List<uint> NonAnchored = new List<uint>();
	
	private InviteTimeoutManager inviteTimeout = new InviteTimeoutManager();
	
	public bool inGroupJump = false;

	public Party ()
	{

	}

	private readonly List<Player> members = new List<Player>();

	public Player Leader = null;
	public uint PartyId = 0;

	/// <summary>
	/// Because members excludes the local player, this is true only when at least one other player
	/// is in the party.
	/// </summary>
	public bool HasParty 
	{
		get 
		{
			return members.Count > 0;
		}
	}
	
	public bool IsLeader 
	{
		get 
		{
			if (Leader == null)
			{
				return false;
			}
			
			return Game.Me.ServerID == Leader.ServerID;
		}
	}

	public bool IsMember (Player player)
	{
		return members.Contains(player);
	}
	
	public bool IsIdMemberOrMe(uint playerId)
	{
		return playerId == Game.Me.ServerID || members.FirstOrDefault(player => player.ServerID == playerId) != null;
	}
	
	/// <summary>
	/// Needs the local player to be leader with exactly two other members, and the sorted ship
	/// tiers must be 1, 2 and 3. For example, members with tiers 3 and 1 plus a local tier of 2
	/// sort to 1, 2, 3 and pass. A member with no ship cards counts as tier 0.
	/// </summary>
	public bool ArenaSuitable 
	{
		get 
		{
			if (!HasParty)
			{
				return false;
			}
			
			if (!IsLeader)
			{
				return false;
			}
			
			List<byte> tiers = members.ConvertAll<byte>(p =>
			{
				return (p.ShipCards == null) ? (byte)0 : p.ShipCards[0].Tier;
			});
			
			tiers.Add(Game.Me.ActiveShip.Card.Tier);
			
			tiers.Sort();
			
			if (tiers.Count != 3)
			{
				return false;
			}
			
			if (tiers[0] != 1 || tiers[1] != 2 || tiers[2] != 3)
			{
				return false;
			}
			
			return true;
		}
	}
	
	/// <summary>
	/// Returns null for a non-leader; otherwise it returns the members who are online, in space and
	/// in the current sector.
	/// </summary>
	public List<Player> GetGroupJumpParty ()
	{
		if (!IsLeader)
		{
			return null;
		}
		
		List<Player> playersJump = new List<Player>();
		foreach(Player player in Members)
		{
			if (player.Online 
				&& player.Location == GameLocation.Space
				&& player.IsSameSector )
			{
				playersJump.Add(player);
			}
		}
		
		return playersJump;
	}

	public System.Collections.ObjectModel.ReadOnlyCollection<Player> Members
	{
		get { return members.AsReadOnly(); }
	}
	
	public void Update()
	{
		inviteTimeout.Update();
	}

	/// <summary>
	/// Deleting before adding restarts the timeout when the same player is invited again; Update
	/// drives those timeouts. A null player is ignored.
	/// </summary>
	public void Invite (Player player)
	{
		if(player == null)
			return;
		
		inviteTimeout.DeleteTimeout(player);
		inviteTimeout.AddTimeout(player);
		
		CommunityProtocol.GetProtocol().RequestInviteToParty(player.ServerID);
	}

	public void Dismiss (Player player)
	{
		CommunityProtocol.GetProtocol().RequestDismissFromParty(player.ServerID);
	}

	/// <summary>
	/// Cancels a group jump that is in progress before asking the server to leave.
	/// </summary>
	public void Leave ()
	{
		if(Game.Me.Party.inGroupJump)
		{
			JumpActionsHandler.CancelJumpSequence();
		}
		
		CommunityProtocol.GetProtocol().RequestLeaveParty();
	}

	public void AppointLeader(Player newLeader)
	{
		CommunityProtocol.GetProtocol().PartyAppointLeader(newLeader.ServerID);
	}

	/// <summary>
	/// Rebuilds the party from a server update. A leaderId of NO_PARTY leaves it empty after
	/// clearing. The launch strikes display is turned off whenever the current ship has the Carrier
	/// role, even when the party stays empty.
	/// </summary>
	public void SetParty(uint leaderId, uint[] partyIDs, HashSet<uint> carrierIDs)
	{
		ClearParty();
		SpaceLevel level = SpaceLevel.GetLevel();
		if (level != null && level.GetActualPlayerShip() != null && level.GetActualPlayerShip().ShipCardLight.ShipRoleDeprecated == ShipRoleDeprecated.Carrier)
			FacadeFactory.GetInstance().SendMessage(Message.ShowLaunchStrikes, false);

		if (leaderId != NO_PARTY)
		{
			//make a group and subscribe to everyone in group
			Leader = Game.Players.GetPlayer(leaderId);
			members.Add(Leader);
			members.AddRange(Game.Players.GetPlayers(partyIDs));
			// The leader and the listed IDs may include the local player, who is removed here;
			// Remove drops only the first occurrence.
			members.Remove(Game.Players.GetPlayer(Game.Me.ServerID));

			// The local player gets an Anchored entry when the server lists it as a carrier or
			// when its current ship has the Carrier role.
			if (carrierIDs.Contains(Game.Me.ServerID))
			{
				if (!Anchored.ContainsKey(Game.Me.ServerID))
					Anchored.Add(Game.Me.ServerID, new List<uint>());
			}
			else if (level != null && level.GetActualPlayerShip() != null
				&& level.GetActualPlayerShip().ShipCardLight.ShipRoleDeprecated == ShipRoleDeprecated.Carrier)
			{
				if (!Anchored.ContainsKey(Game.Me.ServerID))
					Anchored.Add(Game.Me.ServerID, new List<uint>());
			}

			foreach (var member in members)
			{
				FacadeFactory.GetInstance().SendMessage(Message.PlayerChangedPartyStatus, member);
				member.Request(Player.InfoType.PartyMemberRequest);
				member.Subscribe(Player.InfoType.PartyMemberSubscription);
				SubscribeProtocol.GetProtocol().SubscribeStats(member.ServerID);

				if (carrierIDs.Contains(member.ServerID))
				{
					if (!Anchored.ContainsKey(member.ServerID))
						Anchored.Add(member.ServerID, new List<uint>());
				}
				else if (!NonAnchored.Contains(member.ServerID))
					NonAnchored.Add(member.ServerID);
			}
		}
	}

	/// <summary>
	/// Players in the same sector keep their space subscription bits and stats subscription;
	/// everyone else loses the chosen flags and their stats feed.
	/// </summary>
	private void ClearParty()
	{
		Leader = null;
		foreach (Player player in members)
		{
			//unsubscribe members
			if (player.IsSameSector) 
			{
				Player.InfoType types = GetUnsubscriptionFlags(player) & ~Player.InfoType.SpaceSubscription;
				player.Unsubscribe(types);
			}
			else
			{
				player.Unsubscribe(GetUnsubscriptionFlags(player));
				SubscribeProtocol.GetProtocol().UnsubscribeStats(player.ServerID);
			}

		}

		// Removes players from the front one at a time and sends the message after each removal,
		// so listeners already see that player gone.
		while (members.Count > 0)
		{
			Player player = members[0];
			members.RemoveAt(0);
			FacadeFactory.GetInstance().SendMessage(Message.PlayerChangedPartyStatus, player);
		}

		Anchored.Clear();
		NonAnchored.Clear();
	}

	/// <summary>
	/// Friends drop only Ships and keep Level and Location, the bits FriendWindowInfo also uses;
	/// other players drop all of PartyMemberSubscription.
	/// </summary>
	private Player.InfoType GetUnsubscriptionFlags(Player p)
	{
		if (Game.Me.Friends.IsFriend(p))
		{
			return Player.InfoType.Ships;
		}

		return Player.InfoType.PartyMemberSubscription;
	}
}
