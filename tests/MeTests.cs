/*
 * Tests the logged-in Me: experience and rank, title, counters, targeting and follow requests,
 * tylium range, social state, automatic consumable allocation, skill needs of system levels,
 * equipped counts, item ownership and Reset. The constructor logs in and gives the hangar an
 * active ship of card 102, whose slots and follow casts later tests use. Consumable and Slot build
 * hold items and ship slots from a consumable type, tier, price and count.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MeTests : LoginTests
{
	private readonly Me me;

	public MeTests()
	{
		this.LogIn();
		this.me = Game.Me;
		this.me.Hangar._AddShip(new HangarShip(1, 102));
		this.me.Hangar._SetActiveShip(1);
	}

	private static ItemCountable Consumable(uint guid, uint type, byte tier, float price, uint count = 1)
	{
		// Guid 9 gets the tylium key, which the tylium range test reads; the price is stored in
		// BuyPrice under a new consumable card.
		var item = new ItemCountable { CardGUID = guid, Count = count, ShopItemCard = new ShopItemCard() };
		item.Card = new ShipConsumableCard { ConsumableType = type, Tier = tier, Key = guid == 9 ? "tylium" : "ammo" };
		item.ShopItemCard.BuyPrice.items[new ShipConsumableCard()] = price;
		return item;
	}

	private static ShipSlot Slot(uint count, uint type, byte tier, ShipConsumableOption option = ShipConsumableOption.Using)
	{
		// A count of 0 marks the slot as empty; the option decides whether automatic allocation
		// may fill it.
		var ability = new ShipAbility { ConsumableCount = count };
		ability.card.ConsumableType = type;
		ability.card.ConsumableTier = tier;
		ability.card.ConsumableOption = option;
		return new ShipSlot { Ability = ability };
	}

	[Fact]
	public void ExperienceRankTitleAndCounters()
	{
		this.me.Experience = 1500;
		this.me.SpentExperience = 200;
		this.me.PrevLevelExperience = 1000;
		this.me.NextLevelExperience = 2000;
		// Free is 1500 - 200 = 1300; normal is (1500 - 1000) / (2000 - 1000) = 0.5, and 0 once the
		// previous level reaches the next.
		Assert.Equal((1300u, 0.5f), (this.me.FreeExperience, this.me.NormalExperience));
		this.me.PrevLevelExperience = 2000;
		Assert.Equal(0f, this.me.NormalExperience);

		// Level 2 with the Colonial faction reads Lieutenant and LT, and the Neutral faction reads
		// Sentinel.
		Assert.Equal(("Commander", "Hero"), (this.me.Rank, this.me.RankShort));
		this.me.Level = 2;
		this.me.Faction = Faction.Colonial;
		Assert.Equal(("Lieutenant", "LT"), (this.me.Rank, this.me.RankShort));
		this.me.Faction = Faction.Neutral;
		Assert.Equal("Sentinel", this.me.Rank);

		var duty = new Duty();
		duty.Card.TitleCard = (TitleCard)Game.Catalogue.FetchCard(200, CardView.Title);
		this.me.DutyBook.Selected = duty;
		// The title stays empty until the duty card is marked loaded.
		Assert.Equal(string.Empty, this.me.Title);
		duty.Card.IsLoaded.Set();
		Assert.Equal("Ace", this.me.Title);

		this.me.Counters[5] = 3;
		// A counter that was never set reads 0.
		Assert.Equal((3, 0), (this.me.Counter((CounterStore)5), this.me.Counter(CounterStore.None)));
	}

	[Fact]
	public void TargetFollowTyliumRangeAndSocialState()
	{
		var level = new GameObject("level").AddComponent<SpaceLevel>();
		var ship = new PlayerShip { ObjectID = 77 };
		level.GetObjectRegistry().Add(ship);
		Player apollo = Game.Players.GetPlayer(42);
		ship.Player = apollo;
		apollo.SetMyTarget();
		// SetMyTarget on the player targets that player's ship, which the level's registry holds.
		Assert.Same(ship, this.me.CurrentTarget);

		this.me.Follow();
		this.me.Follow(78);
		foreach (uint id in new[] { 77u, 78u })
		{
			var (protocol, type, cast) = this.Server.Receive();
			// Follow with no id follows the current target, 77, and Follow(78) the given id; each
			// goes out as a protocol 2 type 1 cast, with two ushorts of 1 before the id.
			Assert.Equal((2, 1, 1, 1, id), (protocol, type, cast.ReadUInt16(), cast.ReadUInt16(), cast.ReadUInt32()));
		}
		this.me.ActiveShip.Card.ImmutableSlots.Clear();
		this.me.Follow();
		this.me.Follow(78);
		// A dead target reads as no target.
		ship.Dead = true;
		Assert.Null(this.me.CurrentTarget);

		this.me.Hold._Add(Consumable(9, 0, 0, 0, count: 300));
		this.me.Stats.FTLCost = 20;
		// 300 tylium at an FTL cost of 20 gives a range of 15.
		Assert.Equal(15f, this.me.FTLTyliumRange);

		this.me.SocialState = PlayerSocialState.Available;
		Assert.Equal(PlayerSocialState.Available, this.me.SocialState);
		// A tournament level reads as DoNotDisturb, whatever state was set.
		level.IsTournament = true;
		Assert.Equal(PlayerSocialState.DoNotDisturb, this.me.SocialState);
	}

	[Fact]
	public void AutoAllocateTakesTheCheapestMatchingConsumableForEmptySlotsOnly()
	{
		// The tier 1 item does not match tier 2; cheap and sameCheap tie at 5, and the slot gets
		// cheap, which is added first.
		ItemCountable dear = Consumable(1, 4, 2, 10f), cheap = Consumable(2, 4, 2, 5f), sameCheap = Consumable(3, 4, 2, 5f);
		foreach (ItemCountable item in new[] { Consumable(4, 4, 1, 1f), dear, cheap, sameCheap })
		{
			this.me.Hold._Add(item);
		}
		// Only the empty slot is filled: notUsing is opted out, filled already holds 3, other
		// wants type 5, and the last slot has no ability.
		ShipSlot empty = Slot(0, 4, 2), notUsing = Slot(0, 4, 2, ShipConsumableOption.NotUsing), filled = Slot(3, 4, 2), other = Slot(0, 5, 2);
		this.me.ActiveShip.Slots.AddRange(new[] { empty, notUsing, filled, other, new ShipSlot() });
		this.me.AutoAllocateConsumables();
		Assert.Same(cheap, empty.Consumable);
		Assert.Null(notUsing.Consumable ?? filled.Consumable ?? other.Consumable);
	}

	[Theory]
	[InlineData(2, 0, true)]
	[InlineData(3, 1, true)]
	[InlineData(6, 2, false)]
	[InlineData(8, 3, false)]
	[InlineData(9, 4, false)]
	[InlineData(10, 5, false)]
	public void SystemLevelsNeedTheirSkillLevel(int systemLevel, int skillLevel, bool qualified)
	{
		// A skill of level 1 with hash 11; with it, system level 3 needs skill level 1 and passes,
		// while system level 6 needs level 2 and fails.
		var skill = new PlayerSkill { Card = new SkillCard { Hash = 11, Level = 1 } };
		skill.Card.IsLoaded.Set();
		this.me.SkillBook._Add(skill);
		var system = new ShipSystem { Card = new ShipSystemCard { SkillHashes = new uint[] { 11, 12 } } };
		Assert.Equal(qualified, this.me.RequiresSkillsForSystem(system, systemLevel, out int level, out List<PlayerSkill> needed));
		Assert.Equal(skillLevel, level);
		Assert.Equal(new[] { skill }, needed);
	}

	[Fact]
	public void EquippedCountAlreadyHaveAndReset()
	{
		ShipSystem System(uint guid) => new ShipSystem { CardGUID = guid, Card = (ShipSystemCard)Game.Catalogue.FetchCard(guid, CardView.ShipSystem) };
		this.me.ActiveShip.Slots.AddRange(new[] { new ShipSlot { System = System(401) }, new ShipSlot { System = System(402) }, new ShipSlot() });
		// Both equipped systems count towards card 400, and the empty slot does not.
		Assert.Equal(2, this.me.GetEquippedCount(System(400)));

		this.me.Locker._Add(new ShipItem { CardGUID = 500 });
		this.me.Hold._Add(new ShipItem { CardGUID = 501 });
		// Locker and hold are both searched, and a system in a slot also counts, but a plain item
		// with that system's guid does not.
		Assert.True(this.me.AlreadyHaveThisItem(new ShipItem { CardGUID = 500 }) && this.me.AlreadyHaveThisItem(new ShipItem { CardGUID = 501 }));
		Assert.True(this.me.AlreadyHaveThisItem(System(402)));
		Assert.False(this.me.AlreadyHaveThisItem(new ShipItem { CardGUID = 402 }));

		this.me.Counters[5] = 3;
		// Reset empties the hangar, the hold and the counters, and clears the active ship.
		this.me.Reset();
		Assert.Equal((0, 0, 0), (this.me.Hangar.ShipCount, this.me.Hold.Count, this.me.Counters.Count));
		Assert.Null(this.me.ActiveShip);
	}
}
