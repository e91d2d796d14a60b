/// @file Me.cs
/// @brief Class Me holds all user's data
using System;
using System.Collections.Generic;
using Paperdolls;
using UnityEngine;

/// <summary>
/// Holds the local player's data: identity, chat settings, experience, faction, ship and inventory
/// collections, and social groups. It also derives values on request from the loaded space level
/// (ship, tournament state, death) and from the target selection provider. The constructor creates
/// every collection and fetches the provider once, and Reset later empties the collections. Several
/// methods read through Game.Me rather than this instance, so they act on the global player object.
/// Skill lookups read SkillBook, consumable choice reads Hold, and item ownership reads Hold,
/// Locker and every hangar ship.
/// </summary>
public class Me
{
	/// <summary>
	/// Equals the largest byte value. Level starts here, and at this value Rank and RankShort
	/// return fixed text instead of a per-level lookup.
	/// </summary>
	public const byte MAX_LEVEL = 255;
	
	public string ChatSessionId = "-1";
	public string ChatLanguage = "en";
	public string ChatserverUrl = "chat.example";
	
	public string Name = string.Empty;
	public uint ServerID;
	public uint ChatProjectID;
	public bool ChatGlobal;

	public byte Level = MAX_LEVEL;
	
	public Faction Faction;
	public FactionGroup FactionGroup;
	public uint PrevLevelExperience;
	public uint NextLevelExperience;
	public uint SpentExperience;
	public uint Experience = 16777215;
	public uint FreeExperience { get { return Experience - SpentExperience; } }
	/// <summary>
	/// Progress through the current level as a fraction: with PrevLevelExperience 100,
	/// NextLevelExperience 300 and Experience 200, this gives 100 / 200 = 0.5. It returns 0 when
	/// the next threshold is not above the previous one, so it never divides by zero.
	/// </summary>
	public float NormalExperience
	{
		get
		{
			float experience = Experience - PrevLevelExperience;
			float maxExperience = NextLevelExperience - PrevLevelExperience;
			return maxExperience > 0 ? experience / maxExperience : 0;
		}
	}

	public AvatarDescription AvatarDesc;

	public Friends Friends;

	public Party Party;

	public Guild Guild;

	public Dictionary<uint, int> Counters;

	public Arena Arena;

	/// <summary>
	/// Reads the selected duty's title card, but only once that card has loaded; until then, or
	/// with no selected duty, it is an empty string.
	/// </summary>
	public string Title
	{
		get
		{
			Duty activeMission = DutyBook.Selected;
			if (activeMission != null && activeMission.Card.IsLoaded)
				return activeMission.Card.TitleCard.Name;
			return string.Empty;
		}
	}

	/// <summary>
	/// Fetched once in the constructor by the provider name "TargetSelectionProvider" and read by
	/// CurrentTarget; the cast throws if the provider has another type.
	/// </summary>
	private readonly TargetSelectionDataProvider selectionDataProvider;

	public bool Anchored;
	public uint AnchorTarget;

	public byte SectorId;

	public WaterExchangeValues WaterExchangeValues;

	public Me()
	{
		Hangar = new PlayerHangar();
		Friends = new Friends();
		Party = new Party();
		Guild = new Guild();

		Hold = new Hold();
		Locker = new Locker();
		MissionBook = new MissionList();
		DutyBook = new DutyList();
		// Receives ServerID as it stands during construction, which is 0 because nothing has
		// assigned it yet.
		Stats  = new MyShipStats(ServerID);
		SkillBook = new SkillList();

		Counters = new Dictionary<uint, int>();
		Factors = new SmartList<Factor>();
		MailBox = new MailList();

		Caps = new CapabilityList();

		Arena = new Arena();

		WaterExchangeValues = new WaterExchangeValues();

		MeritCap = new Tuple<int, int>(0, 0);

		selectionDataProvider = (TargetSelectionDataProvider)FacadeFactory.GetInstance().FetchDataProvider("TargetSelectionProvider");
	}

	/// <summary>
	/// Both ship properties return null while no space level is loaded; otherwise they hand off to
	/// the level's own lookup.
	/// </summary>
	public PlayerShip Ship
	{
		get
		{
			if (SpaceLevel.GetLevel() == null)
				return null;

			return SpaceLevel.GetLevel().GetPlayerShip();
		}
	}
	
	public PlayerShip ActualShip
	{
		get
		{
			if (SpaceLevel.GetLevel() == null)
				return null;

			return SpaceLevel.GetLevel().GetActualPlayerShip();
		}
	}

	/// <summary>
	/// A target that is dead is reported as null, so callers treat it as having no target; a live
	/// or absent target passes through unchanged.
	/// </summary>
	public SpaceObject CurrentTarget
	{
		get
		{
			var spaceObject = selectionDataProvider.GetMainTarget();

			if (spaceObject != null && spaceObject.Dead)
				return null;

			return spaceObject;
		}
	}

	public bool IsInsideTournament
	{
		get 
		{
			return SpaceLevel.GetLevel() != null && SpaceLevel.GetLevel().IsTournament;
		}
	}

	/// <summary>
	/// Casts the ability of the slot from GetFollowSlot and does nothing when there is no slot or
	/// the slot has no ability.
	/// </summary>
	public void Follow()
	{
		var followSlot = GetFollowSlot();
		if (followSlot != null && followSlot.Ability != null)
		{
			followSlot.Ability.Cast();
		}
	}

    [Obsolete("Use Follow() with ability target check instead")]
	public void Follow(uint objectId)
	{
		var followSlot = GetFollowSlot();
		if (followSlot != null)
			GameProtocol.GetProtocol().CastImmutableSlotAbility(followSlot.SlotId, new [] {objectId});
	}

	/// <summary>
	/// Returns the first immutable slot on the active ship's card, or null when that list is empty.
	/// </summary>
	PaperdollServerData.ShipImmutableSlot GetFollowSlot()
	{
		foreach (var slot in ActiveShip.Card.ImmutableSlots)
			return slot;
		return null;
	}

	/// <summary>
	/// For each slot whose ability has a ConsumableCount of zero and a consumable option other than
	/// NotUsing, it scans the hold for consumables of that ability's type and tier and selects the
	/// cheapest. Slots with no match are left as they are, and an empty hold returns at once.
	/// </summary>
	public void AutoAllocateConsumables()
	{
		if (Hold.Consumables.Count == 0)
			return;

		foreach (ShipSlot slot in ActiveShip.Slots) 
		{
			if (slot.Ability != null 
				&& slot.Ability.ConsumableCount == 0
				&& slot.Ability.card.ConsumableOption != ShipConsumableOption.NotUsing)
			{
				ItemCountable cheapestConsumable = null;
				for (int i = 0; i < Hold.Consumables.Count; ++i) 
				{
					ItemCountable consumable = (ItemCountable) Hold.Consumables[i];
					if (consumable.Card.ConsumableType == slot.Ability.card.ConsumableType && consumable.Card.Tier == slot.Ability.card.ConsumableTier)
					{
						// The first match is taken as it is, and later matches replace it only
						// when IsCheaper says they cost strictly less, so on a tie the earlier
						// item in hold order stays.
						if (cheapestConsumable == null || IsCheaper(cheapestConsumable, consumable))
						{
							cheapestConsumable = consumable;
						}
					}
				}

				if (cheapestConsumable != null)
					slot.SelectConsumable(cheapestConsumable);
			}
		}
	}

	/// <summary>
	/// Compares the amount stored under the first listed key of each item's buy price. It is true
	/// only when both items have price entries and the second amount is lower, so an unpriced item
	/// never replaces the current choice.
	/// </summary>
	bool IsCheaper(ItemCountable one, ItemCountable two)
	{
		if (two.ShopItemCard.BuyPrice.items.Count > 0 && one.ShopItemCard.BuyPrice.items.Count > 0)
		{
			return two.ShopItemCard.BuyPrice.items[new List<ShipConsumableCard>(two.ShopItemCard.BuyPrice.items.Keys)[0]] 
				< one.ShopItemCard.BuyPrice.items[new List<ShipConsumableCard>(one.ShopItemCard.BuyPrice.items.Keys)[0]];
		}

		return false;
	}

	/// <summary>
	/// A counter missing from the dictionary reads as 0; the enum value is cast to uint to form the
	/// key.
	/// </summary>
	public int Counter(CounterStore guid)
	{
		int value;
		return Counters.TryGetValue((uint)guid, out value) ? value : 0;
	}

	public HangarShip ActiveShip
	{
		get { return Hangar.ActiveShip; }
	}

	public float FTLTyliumRange
	{
		// Divides the tylium in the hold by the FTL cost from Stats, and reads the hold through
		// Game.Me.
		get { return Game.Me.Hold.Tylium / Stats.FTLCost; }
	}

	/// <summary>
	/// Any faction other than Colonial uses the cylon key, for example "bgo.common.rank.cylon",
	/// looked up for the current Level.
	/// </summary>
	public string Rank 
	{ 
		get 
		{
			if(Level == MAX_LEVEL)
				return "Commander";
			const string faction_loc = "bgo.common.rank.";
			string faction_id = (Faction == Faction.Colonial) ? "colonial" : "cylon";
            return Gui.BsgoLocalization.GetForLevel(faction_loc + faction_id, Level);
		} 
	}
	
	//Gets the short version faction rank for the player's level.
    public string RankShort
	{
		get
	    {
	        if(Level == MAX_LEVEL)
				return "Hero";
			const string faction_loc = "bgo.common.rank_short.";
			string faction_id = (Faction == Faction.Colonial) ? "colonial" : "cylon";
            return Gui.BsgoLocalization.GetForLevel(faction_loc + faction_id, Level);
		}
	}
	
	
	///@var Hold
	///@brief Stores extra spaceObject and paperdoll elements
	public Hold Hold;
	public Locker Locker;
	public PlayerHangar Hangar;
	public MyShipStats Stats;
	public MissionList MissionBook;
	public DutyList DutyBook;
	public SkillList SkillBook;
	public SmartList<Factor> Factors;
	public MailList MailBox;
	
	public CapabilityList Caps;
	
	public Tuple<int, int> MeritCap;
	
	private PlayerSocialState socialState;
	
	/// <summary>
	/// During a tournament a read returns DoNotDisturb without overwriting the stored value, so the
	/// earlier state comes back once the tournament level is gone.
	/// </summary>
	public PlayerSocialState SocialState
	{
		get
		{
			if(SpaceLevel.GetLevel() != null && SpaceLevel.GetLevel().IsTournament)
				return PlayerSocialState.DoNotDisturb;
			
			return socialState;
		}
		set { socialState = value; }
	}
	
	//Gets level of skill. -1 if not defined
	public int GetSkillLevel (uint skillHash)
	{
		foreach (var skill in Game.Me.SkillBook)
		{
			if(skill.Card.Hash == skillHash)
				return skill.Card.Level;
		}
		
		return -1;
	}
	
	
	//Gets PlayerSkill object by skill hash
	public PlayerSkill GetSkillByHash (uint skillHash)
	{		
		foreach (PlayerSkill playerSkill in Game.Me.SkillBook) {
            if (playerSkill.IsLoaded && playerSkill.Card.Hash == skillHash)
			{
				return playerSkill;
			}
        }
		
		return null;
	}

    /// <summary>
    /// Maps the system level to a required skill level: up to 2 gives 0, 3 to 4 gives 1, 5 to 6
    /// gives 2, 7 to 8 gives 3, 9 gives 4, and 10 or above gives 5. For example, systemLevel 6
    /// requires 2, so any linked skill at level 0 or 1 makes the result false.
    /// </summary>
    public bool RequiresSkillsForSystem(ShipSystem system, int systemLevel, out int skillLevel, out List<PlayerSkill> needSkills)
    {
    	if (systemLevel <= 2)
		{
			skillLevel = 0;
		}
		else if (systemLevel >= 3 && systemLevel <= 4)
		{
			skillLevel = 1;
		}
		else if (systemLevel >= 5 && systemLevel <= 6)
		{
			skillLevel = 2;
		}
		else if (systemLevel >= 7 && systemLevel <= 8)
		{
			skillLevel = 3;
		}
		else if (systemLevel == 9)
		{
			skillLevel = 4;
		}
		else
		{
			skillLevel = 5;
		}
		
		needSkills  = new List<PlayerSkill> ();
		bool skillsQualified = true;
		// Every linked skill that is found and loaded goes into needSkills, whether it qualifies
		// or not. Hashes with no loaded skill are skipped and do not fail the check, so a system
		// with no found skills returns true.
		foreach (uint skillHash in system.Card.SkillHashes) {
			PlayerSkill playerSkill = Game.Me.GetSkillByHash(skillHash);
			if (playerSkill != null && playerSkill.Card.IsLoaded)
			{
				if (playerSkill.Level < skillLevel)
				{
					skillsQualified = false;
				}
				
				needSkills.Add(playerSkill);
			}
		}
		
		return skillsQualified;
    }
	
	
	//counts how many of the input item is equipped on the active ship
	public int GetEquippedCount(ShipSystem shipSystem)
	{
		int equipped = 0;
		ShipSystemCard maxLevelCard = shipSystem.GetMaxLevelCard();
		
		//check loadout
		foreach(ShipSlot shipSlot in ActiveShip.Slots)
		{
			if(shipSlot.System != null)
			{
				ShipSystemCard shipSystemCard = shipSlot.System.GetMaxLevelCard();
				if (maxLevelCard.CardGUID == shipSystemCard.CardGUID)
				{
					equipped++;
				}
			}
		}
		
		return equipped;
	}
	
	/// <summary>
	/// With no player ship in the current level, this reports false.
	/// </summary>
	public bool Dead
	{
		get {
			if (Ship != null) 
			{
				return Ship.Dead;
			} 
			else 
			{
				return false;
			}
		}
	}
	
	/// <summary>
	/// Matches by card GUID in the hold and then the locker. For ship systems it also checks every
	/// slot of every hangar ship, not only the active ship.
	/// </summary>
	public bool AlreadyHaveThisItem(ShipItem item)
	{
		if (Hold.GetByGUID(item.CardGUID) != null)
		{
			return true;
		}
		
		if (Locker.GetByGUID(item.CardGUID) != null)
		{
			return true;
		}
		
		if (item is ShipSystem) 
		{
			foreach(var hangarShip in Hangar.Ships)
			{
				foreach(ShipSlot slot in hangarShip.Slots)
				{
					if(slot.System != null && slot.System.CardGUID == item.CardGUID)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		return false;
	}
	

	//resets player data
	public void Reset()
	{
		Hangar.Clear();
		MissionBook._Clear();
		DutyBook._Clear();
		Hold._Clear();
		Locker._Clear();
		SkillBook._Clear();
		Game.Players._Clear();
		Counters.Clear();
		Factors._Clear();
		MailBox._Clear();
		Caps._Clear();
	}
}
