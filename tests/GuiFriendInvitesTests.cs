/*
 * Tests the friend-invite page after a loopback login: its layout, the reward rows built from the
 * catalogue, the recruit list it rebuilds on each frame, its invite button, and how GuiPanel
 * places an aligned child. Open logs in through LoginTests, adds the page and runs one frame, so
 * the page's first request is already on the wire when a test reads it. Text, Row and Recruit find
 * labels by position, summarise a reward row as text, and ready players for the recruit list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gui;
using UnityEngine;
using Xunit;

public class GuiFriendInvitesTests : LoginTests
{
	/// <summary>
	/// LogIn must come first: the page's request is then the next frame after the login exchange,
	/// which the first test reads with Receive.
	/// </summary>
	private GuiFriendInvites Open()
	{
		this.LogIn();
		var page = new GuiFriendInvites();
		Game.GUIManager.AddPanel(page);
		Host.Frame(0.1f);
		return page;
	}

	/// <summary>
	/// Single throws unless exactly one label sits at that position, so each lookup also checks
	/// that the position is unique.
	/// </summary>
	private static string Text(GuiPanel panel, float x, float y)
	{
		return panel.ChildrenOfType<GuiLabel>().Single(l => l.Position == new Vector2(x, y)).Text;
	}

	/// <summary>
	/// Each plate of a reward row as "frame:copies@x".
	/// </summary>
	private static string Row(QueueHorizontal row)
	{
		// Each plate gives the frame index of its first atlas image, its number of child panels as
		// copies, and its x position; "3:1@0 4:1@58" is two plates, frames 3 and 4, one copy each,
		// at x 0 and 58.
		return string.Join(" ", row.ChildrenOfType<GuiPanel>().Select(p => p.ChildrenOfType<GuiAtlasImage>()[0].GuiCard.FrameIndex + ":" + p.ChildrenOfType<GuiPanel>().Count + "@" + p.Position.x));
	}

	/// <summary>
	/// The underscore setters fill name and level directly, which is all the recruit rows read.
	/// </summary>
	private static Player Recruit(uint id, string name, byte level)
	{
		Player player = Game.Players.GetPlayer(id);
		player._SetName(name);
		player._SetLevel(level);
		return player;
	}

	[Fact]
	public void OpeningThePageBuildsItAndAsksTheServerForTheRecruitLevel()
	{
		// Set before opening, so the first build already reads level 5 into the reward text.
		Game.Me.Friends.RequiredRecruitLevel = 5;
		((RewardCard)Game.Catalogue.FetchCard(703, CardView.Reward)).Items[1] = new ShipItem { CardGUID = 501 };
		GuiFriendInvites page = this.Open();

		// The recruit level request, protocol 4 type 7, is the first frame the page sends.
		var (protocol, type, _) = this.Server.Receive();
		Assert.Equal((4, 7), (protocol, type));
		Assert.Equal("invite_friends_background", ((GuiImage)page.Children[0]).Texture.name);
		Assert.Same(page.CloseButton, page.Children[1]);
		Assert.Equal("Invite your friends to join the fleet.", Text(page, 75, 18));
		Assert.Equal("Your rewards come when a recruit reaches level 5.", Text(page, 370, 18));
		GuiButton invite = page.ChildrenOfType<GuiButton>()[1];
		Assert.Equal(("Invite friends", "btn_main_idle", new Vector2(45, 227)), (invite.Label.Text, invite.NormalTexture.name, invite.Position));
		Assert.Equal(new Vector2(312, 126), page.ChildrenOfType<GuiPanelVerticalScroll>().Single().Position);

		List<QueueHorizontal> rows = page.ChildrenOfType<QueueHorizontal>();
		// Rows start at y 125 and sit 85 apart; the fourth row holds three plates at x 0, 66 and
		// 124 and carries a tooltip card.
		Assert.Equal(new[] { 125f, 210f, 295f, 380f }, rows.Select(r => r.Position.y));
		Assert.Equal(new[] { "0:2@0", "3:1@0 4:1@58", "0:2@0", "5:2@0 4:2@66 3:1@124" }, rows.Select(Row));
		Assert.Equal("25 Recruits Bonus", rows[3].Tooltip.GUICard.Name);
		GuiPanel plate = rows[0].ChildrenOfType<GuiPanel>()[0];
		Assert.Equal("Hex_Panle", ((GuiImage)plate.Children[0]).Texture.name);
		// Each copy is a child panel shifted by a further (-8, -2), so two copies sit at (-8, -2)
		// and (-16, -4).
		Assert.Equal(new[] { new Vector2(-8, -2), new Vector2(-16, -4) }, plate.ChildrenOfType<GuiPanel>().Select(p => p.Position));
	}

	[Fact]
	public void TheUpdateListsTheRecruitsFollowingTheirCountAndShowsTheRequiredLevel()
	{
		// The page reads this same list on each frame, so later changes to it show without
		// reopening the page.
		List<Player> recruits = Game.Me.Friends.Recruits;
		recruits.AddRange(new[] { Recruit(2001, "Jonas", 4), Recruit(2002, "Tess", 9) });
		GuiFriendInvites page = this.Open();
		GuiPanelVerticalScroll scroll = page.ChildrenOfType<GuiPanelVerticalScroll>().Single();
		// Rows sit 38 apart, with the name label at (60, 6) and the level label at (60, 20); the
		// first recruit is at y 0 and the second at y 38.
		Assert.Equal(new[] { "Jonas Level 4 @0", "Tess Level 9 @38" }, scroll.ChildrenOfType<GuiPanel>().Select(r => Text(r, 60, 6) + " " + Text(r, 60, 20) + " @" + r.Position.y));
		Assert.Equal(new Vector2(20, 18.5f), ((GuiPanel)scroll.Children[0]).Children[0].Position);

		// A new recruit and a raised required level, both set between frames, are picked up by one
		// Host.Frame, in the list and in the reward text.
		recruits.Add(Recruit(2003, "Oren", 12));
		Game.Me.Friends.RequiredRecruitLevel = 10;
		Host.Frame(0.1f);
		Assert.Equal(new[] { "Jonas", "Tess", "Oren" }, scroll.ChildrenOfType<GuiPanel>().Select(r => Text(r, 60, 6)));
		Assert.Equal("Your rewards come when a recruit reaches level 10.", Text(page, 370, 18));

		// With the first two removed, the remaining recruit moves up to y 0.
		recruits.RemoveRange(0, 2);
		Host.Frame(0.1f);
		Assert.Equal(new[] { "Oren Level 12 @0" }, scroll.ChildrenOfType<GuiPanel>().Select(r => Text(r, 60, 6) + " " + Text(r, 60, 20) + " @" + r.Position.y));
	}

	[Fact]
	public void TheInviteButtonTurnsFullscreenOffAndOpensTheSocialInvite()
	{
		var fullscreen = new List<object>();
		// Each SetFullscreen payload is recorded, so the test can check that the button sends
		// false.
		FacadeFactory.GetInstance().AddMessageHandler(Message.SetFullscreen, fullscreen.Add);
		GuiFriendInvites page = this.Open();

		page.ChildrenOfType<GuiButton>()[1].Pressed();
		Assert.Equal(new object[] { false }, fullscreen);
		Assert.Contains("Application.ExternalEval: window.openSocialInvite();", this.Logs);
	}

	[Fact]
	public void WithoutTheGlobalCardThePageHasNoRewardRowsAndStillUpdates()
	{
		// A catalogue read from an empty JSON object holds none of the cards the reward rows come
		// from; the file can go once the page is open.
		string cards = Path.GetTempFileName();
		File.WriteAllText(cards, "{}");
		Game.Catalogue = new Catalogue(cards);
		Game.Me.Friends.Recruits.Add(Recruit(2001, "Jonas", 4));
		GuiFriendInvites page = this.Open();
		File.Delete(cards);

		Assert.Empty(page.ChildrenOfType<QueueHorizontal>());
		// The scroll's one child is the recruit's row, showing that the list is still built.
		Assert.Single(page.ChildrenOfType<GuiPanelVerticalScroll>().Single().Children);
	}

	[Theory]
	[InlineData(Align.UpperLeft, 5, 1)]
	[InlineData(Align.MiddleCenter, 50, 26)]
	[InlineData(Align.LowerRight, 95, 51)]
	public void AnAlignedChildSitsByItsAlignmentInsideThePanelMovedByTheOffset(Align align, float x, float y)
	{
		// With a 100 by 50 panel, a 10-wide spacer of no height and an offset of (5, 1): upper
		// left gives (5, 1), middle centre gives ((100-10)/2+5, 50/2+1) = (50, 26), and lower
		// right gives (100-10+5, 50+1) = (95, 51).
		var panel = new GuiPanel { Size = new Vector2(100, 50) };
		var child = new GuiSpaceX(10);
		panel.AddChild(child, align, new Vector2(5, 1));
		Assert.Equal(new Vector2(x, y), child.Position);
	}
}
