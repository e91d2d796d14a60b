/*
 * Pushes protocol 5 frames from FakeServer to the connected client and checks what it logs, shows
 * as panels or sends on the message bus. The constructor registers a recorder for every Message
 * value, so sent holds each bus message with its data in the order sent. Push sends one frame and
 * runs a frame, so the client has handled it before any assertion, and Notices picks the on-screen
 * notifications out of that record. The tests cover notices that arrive at once, ones that wait
 * for a card, duty or mission to load, reward and sale dialogs shown one after another, loot,
 * inbox, jump and campaign notices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gui;
using UnityEngine;
using Xunit;

// Notification frames (protocol 5) pushed to the client; what they send on the bus is recorded.
public class NotificationTests : LoginTests
{
	private readonly List<(Message, object)> sent = new List<(Message, object)>();

	public NotificationTests()
	{
		// Every message type goes into one list, which keeps the order across types that the jump
		// test checks with Skip.
		foreach (Message m in Enum.GetValues<Message>())
		{
			FacadeFactory.GetInstance().AddMessageHandler(m, data => this.sent.Add((m, data)));
		}
	}

	private List<object> Sent(Message m) => this.sent.Where(s => s.Item1 == m).Select(s => s.Item2).ToList();

	private List<object> Notices => this.Sent(Message.ShowOnScreenNotification);

	private void Push(ushort type, Action<BinaryWriter> payload = null)
	{
		this.Server.Send(5, type, payload);
		Host.Frame(0.1f);
	}

	// Presses the close button of the one dialog shown.
	private void Close()
	{
		((GuiDialog)Game.GUIManager.Panels.Single()).CloseButton.Pressed();
		Host.Frame(0.1f);
	}

	// A list of countables of 3 of the given guids.
	private static void Items(BinaryWriter w, params uint[] guids)
	{
		// A ushort count, then each entry as a byte 1, the guid and a count of 3.
		w.Write((ushort)guids.Length);
		foreach (uint guid in guids)
		{
			w.Write((byte)1);
			w.Write(guid);
			w.Write(3u);
		}
	}

	[Fact]
	public void NoticesWithoutCardsAndServerEventsArriveAtOnce()
	{
		// Each Push runs its own frame, so the frames are handled in push order; type 1 only logs,
		// and the notices from types 7, 9 and 14 fill Notices in that order.
		this.Push(1, w => w.Write("hello"));
		this.Push(7, w => { w.Write((byte)2); w.Write(150); });
		this.Push(9, w => { w.Write((byte)1); w.Write(500u); w.Write(7u); });
		this.Push(14, w => { w.Write("patch"); w.Write((ushort)9); w.Write(30f); });
		// Types 25 and 24 are server events: 25 sends ServiceUnavailable as a server error, and 24
		// sends FtlMissionsOff with no data.
		this.Push(25, w => w.Write(1u));
		this.Push(24);
		// Types 21, 22 and 23 carry a sector event's reward, state and tasks, each handed on the
		// bus and not shown as a notice.
		this.Push(21, w => { w.Write(9u); w.Write(600u); w.Write((byte)3); Items(w, 501); });
		this.Push(22, w => { w.Write(9u); w.Write((byte)1); w.Write((byte)1); w.Write(1f); w.Write(2f); w.Write(3f); w.Write(50f); });
		this.Push(23, w => { w.Write(9u); w.Write((ushort)1); w.Write((byte)2); w.Write(3u); w.Write(10u); });

		Assert.Contains("DebugMessage: hello", this.Logs);
		var xp = (ExperienceNotification)this.Notices[0];
		Assert.Equal((2, 150), (xp.PrestigeClass, xp.Amount));
		var ore = (OreMinedNotification)this.Notices[1];
		Assert.Equal((500u, 7u), (ore.Item.CardGUID, ore.Item.Count));
		var emergency = (EmergencyNotification)this.Notices[2];
		Assert.Equal(("%$bgo.patch.description%", 30f), (emergency.Text, emergency.Time));
		Assert.Equal(NotificationErrorMessageType.ServiceUnavailable, this.Sent(Message.NotificationServerError).Single());
		Assert.Null(this.Sent(Message.FtlMissionsOff).Single());
		var reward = (SectorEventReward)this.Sent(Message.SectorEventReward).Single();
		Assert.Equal((9u, 600u, SectorEventRanking.Gold, 501u), (reward.EventGuid, reward.CardGuid, reward.Ranking, reward.Items.Single().CardGUID));
		var state = (SectorEventStateUpdate)this.Sent(Message.SectorEventStateChanged).Single();
		Assert.Equal((Faction.Colonial, SectorEventState.Active, new Vector3(1, 2, 3), 50f), (state.Faction, state.State, state.Position, state.Radius));
		var task = ((SectorEventTaskMessage)this.Sent(Message.SectorEventTasks).Single()).Tasks.Single();
		Assert.Equal((2, 3u, 10u), (task.Type, task.Progress, task.Goal));
	}

	[Theory]
	[InlineData(2, typeof(MiningShipUnderAttackNotification), "2d01000005 01")]
	[InlineData(5, typeof(OutpostAttackedNotification), "01 2d010000 05")]
	[InlineData(26, typeof(SectorFortificationLevelNotification), "02 2d010000 03 01")]
	[InlineData(6, typeof(HeavyFightNotification), "2d010000")]
	[InlineData(19, typeof(BeaconAttackedNotification), "01 2d010000 05")]
	public void SectorNoticesWaitForTheCardAndAreDroppedInAStoryLevel(ushort type, Type notice, string hex)
	{
		// A copy with 2d01 replaced by 2d09 is pushed first; only one notice follows the two
		// pushes, the one from the unchanged payload.
		hex = hex.Replace(" ", "");
		byte[] payload = Convert.FromHexString(hex);
		this.Push(type, w => w.Write(Convert.FromHexString(hex.Replace("2d01", "2d09"))));
		this.Push(type, w => w.Write(payload));
		Assert.IsType(notice, this.Notices.Single());

		// Once a story level exists, the same payload adds no notice.
		new GameObject("Level").AddComponent<SpaceLevel>().IsStory = true;
		this.Push(type, w => w.Write(payload));
		Assert.Single(this.Notices);
	}

	[Fact]
	public void DutyAndMissionNoticesWaitTillTheyLoad()
	{
		// Duty 4 and mission 6 are known, and the update for duty 5 is not one of them; nothing
		// shows while their cards are unloaded, yet the mission is already marked Completed.
		var (duty, mission) = (new Duty { ServerID = 4 }, new Mission { ServerID = 6 });
		Game.Me.DutyBook._Add(duty);
		Game.Me.MissionBook._Add(mission);

		this.Push(8, w => w.Write((ushort)5));
		this.Push(8, w => w.Write((ushort)4));
		this.Push(11, w => w.Write((ushort)6));
		Assert.Empty(this.Notices);
		Assert.Equal(Mission.State.Completed, mission.Status);

		// Marking them loaded releases the waiting notices in this order.
		duty.Card.IsLoaded.Set();
		mission.IsLoaded.Set();
		Assert.Same(duty, ((DutyUpdatedNotification)this.Notices[0]).Duty);
		Assert.Same(mission, ((AssignmentCompletedNotification)this.Notices[1]).Mission);
	}

	[Fact]
	public void RewardsShowTheirToastDialogAndPopupOnceLoaded()
	{
		// Type 10 is a reward with card 600 and two items, 15 a list of augments, and 16 a popup
		// with card 600 and a discount of 25; one more frame lets the dialogs open.
		this.Push(10, w => { w.Write(600u); Items(w, 500, 501); });
		this.Push(15, w => Items(w, 500, 501));
		this.Push(16, w => { w.Write(600u); w.Write(25u); });
		Host.Frame(0.1f);

		var toast = Game.GUIManager.Panels.OfType<GuiRewardToast>().Single();
		Assert.Equal(("Welcome Reward", 2), (toast.Card.Name, toast.Items.Count));
		var dialog = Game.GUIManager.Panels.OfType<GuiRewardNotification>().Single();
		Assert.Equal(("You have received augments:", 501u), (dialog.Text, dialog.Items[1].CardGUID));
		var popup = Game.GUIManager.Panels.OfType<GuiDeathPopup>().Single();
		Assert.Equal(("Welcome Reward", 25u), (popup.Card.Name, popup.Discount));
		Assert.Equal((100u, 501u), (((ItemCountable)popup.Reward.Items[0]).Count, popup.Reward.Items[1].CardGUID));

		// Closing the reward dialog runs the queued delayed actions and leaves the toast and the
		// popup open.
		bool waitingRan = false;
		Game.DelayedActions.Add(() => waitingRan = true);
		dialog.CloseButton.Pressed();
		Assert.True(waitingRan);
		Assert.Equal(new GuiPanel[] { toast, popup }, Game.GUIManager.Panels);
	}

	[Theory]
	[InlineData(10, 600u)]
	[InlineData(15, null)]
	public void ItemDialogsWaitForEveryItemsCard(ushort type, uint? rewardCard)
	{
		// With 999 among the items no dialog opens, and an empty type 15 list opens none either.
		this.Push(type, w => { if (rewardCard != null) w.Write(rewardCard.Value); Items(w, 500, 999); });
		this.Push(15, w => Items(w));
		Assert.Empty(Game.GUIManager.Panels);
	}

	[Fact]
	public void SalesAndBonusesAreShownOneAfterAnother()
	{
		// Two ship sales and a daily bonus are queued: only the first sale shows, and each Close
		// brings on the next; type 13 with false gives the failed-upgrade notice.
		this.Push(20, w => w.Write(900u));
		this.Push(20, w => w.Write(901u));
		this.Push(12, w => { w.Write(77u); w.Write((ushort)2); w.Write(600u); w.Write(601u); });
		this.Push(13, w => w.Write(false));
		Host.Frame(0.1f);

		Assert.Equal(new uint[] { 101 }, Game.GUIManager.Panels.OfType<GuiShipSaleSingle>().Single().Card.ShipSales);
		Assert.Empty(Game.GUIManager.Panels.OfType<GuiShipSaleTriple>());
		this.Close();
		Assert.Equal(3, ((GuiShipSaleTriple)Game.GUIManager.Panels.Single()).Card.ShipSales.Length);
		this.Close();
		var bonus = (GuiDailyLoginBonus)Game.GUIManager.Panels.Single();
		Assert.Equal((77u, 601u), (bonus.LoginTimeStamp, bonus.BonusGuids[1]));
		var upgrade = (PlainNotification)this.Notices.Single();
		Assert.Equal(("The system upgrade failed.", NotificationCategory.Negative), (upgrade.Text, upgrade.Category));
	}

	[Fact]
	public void LootShowsEachItemWithItsBonusesThenTheSpecialActionsThenTheFullHold()
	{
		// Two items, the first with one guild bonus of 3 and the second with none, then one
		// special action and a true full-hold flag; the notices follow in that order.
		this.Push(27, w =>
		{
			w.Write((ushort)2);
			w.Write((byte)1); w.Write(500u); w.Write(5u); w.Write((ushort)1); w.Write((ushort)LootBonusType.Guild); w.Write(3u);
			w.Write((byte)1); w.Write(501u); w.Write(1u); w.Write((ushort)0);
			w.Write((ushort)1); w.Write((ushort)SpecialAction.TechnologyFound);
			w.Write(true);
		});

		var first = (LootResourceNotification)this.Notices[0];
		Assert.Equal((500u, 5u, 3f), (first.Item.CardGUID, first.Item.Count, first.Bonuses[LootBonusType.Guild]));
		// An item without bonuses gives a null map, not an empty one.
		Assert.Null(((LootResourceNotification)this.Notices[1]).Bonuses);
		Assert.Equal(SpecialAction.TechnologyFound, ((SpecialActionNotification)this.Notices[2]).Action);
		Assert.Equal("Your hold is full.", ((PlainNotification)this.Notices[3]).Text);
	}

	[Fact]
	public void AFullInboxIsToldOnlyForATemplateWithALimitMessage()
	{
		// Template 921 gives no notice and 920 does, with the same text also sent to chat as a
		// negative system line.
		this.Push(28, w => w.Write(921u));
		this.Push(28, w => w.Write(920u));
		Assert.Equal("Your inbox is full.", ((PlainNotification)this.Notices.Single()).Text);
		Assert.Equal("Your inbox is full.", this.Sent(Message.ChatSystemNegative).Single());
	}

	[Theory]
	[InlineData(0, 3, "The jump failed.", NotificationCategory.Negative, new Message[0])]
	[InlineData(1, 6, "Your jump goes to a substitute target.", NotificationCategory.Important, new[] { Message.FtlJumpCanceled, Message.ChatSystemNegative })]
	[InlineData(1, 5, "Your jump is queued.", NotificationCategory.Important, new[] { Message.FtlJumpCanceled, Message.FtlJumpQueued })]
	public void AJumpNotificationIsShownAndAWarningCancelsTheJump(byte severity, byte reason, string text, NotificationCategory category, Message[] then)
	{
		// Severity 0 shows the failure and leaves the group jump on; severity 1 is a warning that
		// turns it off, and Skip(1) passes over the notice itself to compare the messages sent
		// after it.
		Game.Me.Party.inGroupJump = true;
		this.Push(29, w => { w.Write(severity); w.Write(reason); });
		var notice = (PlainNotification)this.Notices.Single();
		Assert.Equal((text, category), (notice.Text, notice.Category));
		Assert.Equal(then, this.sent.Skip(1).Select(s => s.Item1));
		Assert.Equal(severity == 0, Game.Me.Party.inGroupJump);
	}

	[Fact]
	public void TheCampaignOfferShowsOnceInGameAndAnUnknownTypeIsLogged()
	{
		var end = new DateTime(2026, 5, 1, 0, 0, 0, DateTimeKind.Utc);
		// The offer waits while no level exists, and type 3 in between is logged as unknown;
		// creating a SpaceLevel opens it with the guid and the end time read back from the ticks.
		this.Push(30, w => { w.Write(42u); w.Write(end.Ticks); });
		this.Push(3, w => w.Write(1u));
		Assert.Empty(Game.GUIManager.Panels);
		Assert.Contains("Unknown MessageType in Notification protocol: 3", this.Logs);

		new GameObject("Level").AddComponent<SpaceLevel>();
		var offer = (GuiConversionCampaignOfferWindow)Game.GUIManager.Panels.Single();
		Assert.Equal((42u, end), (offer.CampaignGuid, offer.EndTime));
	}
}
