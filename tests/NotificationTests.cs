using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gui;
using UnityEngine;
using Xunit;

/// <summary>
/// Notification frames (protocol 5) pushed to the started client; what they send on the bus is
/// recorded in order.
/// </summary>
public class NotificationTests : LoginTests
{
	private readonly List<(Message, object)> sent = new List<(Message, object)>();

	public NotificationTests()
	{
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

	/// <summary>
	/// Writes a list of items: countables of 3 for the given guids.
	/// </summary>
	private static void Items(BinaryWriter w, params uint[] guids)
	{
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
		this.Push(1, w => w.Write("hello"));
		this.Push(7, w => { w.Write((byte)2); w.Write(150); });
		this.Push(9, w => { w.Write((byte)1); w.Write(500u); w.Write(7u); });
		this.Push(14, w => { w.Write("patch"); w.Write((ushort)9); w.Write(30f); });
		this.Push(25, w => w.Write(1u));
		this.Push(24);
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
		byte[] payload = Convert.FromHexString(hex.Replace(" ", ""));
		this.Push(type, w => w.Write(Convert.FromHexString(hex.Replace(" ", "").Replace("2d01", "2d09"))));
		this.Push(type, w => w.Write(payload));
		Assert.IsType(notice, this.Notices.Single());
		Assert.Equal("Caprica", ((GUICard)notice.GetFields().First(f => f.FieldType == typeof(GUICard)).GetValue(this.Notices[0])).Name);

		new GameObject("Level").AddComponent<SpaceLevel>().IsStory = true;
		this.Push(type, w => w.Write(payload));
		Assert.Single(this.Notices);
	}

	[Fact]
	public void DutyAndMissionNoticesWaitTillTheyLoad()
	{
		var duty = new Duty { ServerID = 4 };
		Game.Me.DutyBook._Add(duty);
		var mission = new Mission { ServerID = 6 };
		Game.Me.MissionBook._Add(mission);

		this.Push(8, w => w.Write((ushort)5));
		this.Push(8, w => w.Write((ushort)4));
		this.Push(11, w => w.Write((ushort)6));
		Assert.Empty(this.Notices);
		Assert.Equal(Mission.State.Completed, mission.Status);

		duty.Card.IsLoaded.Set();
		mission.IsLoaded.Set();
		Assert.Same(duty, ((DutyUpdatedNotification)this.Notices[0]).Duty);
		Assert.Same(mission, ((AssignmentCompletedNotification)this.Notices[1]).Mission);
	}
}
