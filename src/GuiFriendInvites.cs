/*
 * Builds a fixed-size invite dialog with a button that leaves fullscreen and runs the page's
 * social-invite script, a label with the required recruit level, a scrolling list of recruited
 * players, and four reward rows for 1, 5, 10 and 25 friends. The constructor places the static
 * parts and asks the community protocol for the recruit bonus level. It defers the reward rows
 * until the global static card reports it is loaded. PeriodicUpdate then keeps the recruit list
 * and level label in step with Game.Me.Friends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Zenlevel.Core.Mvc.Messaging;

using Gui;

using UnityEngine;

using Object = UnityEngine.Object;


public class GuiFriendInvites : GuiDialog
{
    /// <summary>
    /// Plate texture loaded once and drawn behind each reward icon and each stacked copy.
    /// </summary>
    private readonly Texture2D imagePlate;
    private readonly GuiLabel waitForRecruitLevel;

    private readonly GuiLabel bonus = new GuiLabel(Options.FontBGM_BT, 12);
    private readonly GuiPanelVerticalScroll scroll = new GuiPanelVerticalScroll();
    /// <summary>
    /// Never changes from -1, so SetRecruitBonusLevel rewrites the label on each call unless the
    /// required level is itself -1.
    /// </summary>
    private readonly int currentRecruitBonusLevel = -1;
    /// <summary>
    /// Per-copy shift of the stacked plates behind a reward icon: copy j is drawn at (-8·(j+1),
    /// -2·(j+1)).
    /// </summary>
    private float stackOffsetX = 8f;
    private float stackOffsetY = 2f;

    public GuiFriendInvites()
    {
        Size = new Vector2(925, 445);
        Position = new Vector2(0, 0);

        imagePlate = Resources.Load<Texture2D>("GUI/InfoJournal/InviteFriends/Hex_Panle");

        AddChild(new GuiImage("GUI/InfoJournal/InviteFriends/invite_friends_background"));

        // Called after the full-size background is added, so the close button is drawn above it.
        BringToFront(CloseButton);

        GuiLabel text = new GuiLabel("%$bgo.friends_invites.invite_friends%", Options.FontBGM_BT, 14);
        text.WordWrap = true;
        text.SizeX = 190;
        AddChild(text, new Vector2(75, 18));

        var button = new GuiButton("%$bgo.friends_invites.invite_friends_button%", "GUI/InfoJournal/InviteFriends/btn_main_idle", "GUI/InfoJournal/InviteFriends/btn_main_hover", "GUI/InfoJournal/InviteFriends/btn_main_press");
        button.Label.AllColor = Color.black;
        button.Font = Options.FontVerdana;
        button.FontSize = 12;
        button.Size = new Vector2(184, 42);
        // Fullscreen is turned off through the messaging facade before the page function
        // openSocialInvite runs.
        button.Pressed = () =>
                         {
                             FacadeFactory.GetInstance().SendMessage(Message.SetFullscreen, false);
                             ExternalApi.EvalJs("window.openSocialInvite();");
                         };
        AddChild(button, new Vector2(315 - 270, 227));
        text = new GuiLabel("%$bgo.friends_invites.invite_info%", Options.FontBGM_BT, 12);
        AddChild(text, new Vector2(16, 90));

        text = new GuiLabel("%$bgo.friends_invites.click_here_to%", Options.FontBGM_BT);
        text.AllColor = new Color(255f / 255f, 94f / 255f, 22f / 255f);
        text.Alignment = TextAnchor.MiddleCenter;
        text.SizeX = 240;
        text.WordWrap = true;
        AddChild(text, new Vector2(15, 207));

        text = new GuiLabel("%$bgo.friends_invites.why_play_alone%", Options.FontBGM_BT, 12);
        text.AllColor = new Color(255f / 255f, 94f / 255f, 22f / 255f);
        text.Alignment = TextAnchor.MiddleCenter;
        text.SizeX = 240;
        text.WordWrap = true;
        AddChild(text, new Vector2(15, 277));

        // The level is requested before the label is filled, so the first text shows whatever
        // RequiredRecruitLevel holds at this point.
        CommunityProtocol.GetProtocol().RequestRecruitBonusLevel();
        waitForRecruitLevel = new GuiLabel(Options.FontBGM_BT, 14);
        SetRecruitBonusLevel();
        waitForRecruitLevel.WordWrap = true;
        waitForRecruitLevel.SizeX = 190;
        AddChild(waitForRecruitLevel, new Vector2(370, 18));

        AddChild(new GuiLabel("%$bgo.friends_invites.accepted%", Options.FontBGM_BT, 12), new Vector2(307, 90));

        scroll.Size = new Vector2(185, 280);
        scroll.RenderScrollLines = false;

        AddChild(scroll, new Vector2(312, 126));

        AddChild(new GuiLabel("%$bgo.friends_invites.collect_rewards%", Options.FontBGM_BT, 14), new Vector2(590 + 54, 33));

        text = new GuiLabel("%$bgo.friends_invites.bonus_received%", Options.FontBGM_BT, 12);
        AddChild(text, new Vector2(572, 90));

        // The rows are built only once the global card is loaded; SpecialFriendBonus is indexed by
        // the friend count that each label names.
        StaticCards.GlobalCard.IsLoaded.AddHandler(() =>
                                                   {
                                                       GenerateStackedIcon("%$bgo.friends_invites.1_friends%", new Vector2(662, 125), StaticCards.GlobalCard.FriendBonus);
                                                       GenerateStackedIcon("%$bgo.friends_invites.5_friends%", new Vector2(662, 210), StaticCards.GlobalCard.SpecialFriendBonus[5]);
                                                       GenerateStackedIcon("%$bgo.friends_invites.10_friends%", new Vector2(662, 295), StaticCards.GlobalCard.SpecialFriendBonus[10]);
                                                       GenerateStackedIcon("%$bgo.friends_invites.25_friends%", new Vector2(662, 380), StaticCards.GlobalCard.SpecialFriendBonus[25]);
                                                   });
    }

    /// <summary>
    /// Adds a row at pos with one icon per distinct item frame index; a null reward still adds the
    /// empty row but sets no tooltip.
    /// </summary>
    private void GenerateStackedIcon(string toolTip, Vector2 pos, RewardCard rewardItem)
    {
        Dictionary<ushort, int> countByFrameIndex = new Dictionary<ushort, int>();
        QueueHorizontal queue = new QueueHorizontal();
        queue.Size = new Vector2(265, 57);
        if (rewardItem != null)
            rewardItem.GUICard.IsLoaded.AddHandler(() => queue.SetTooltip(rewardItem));

        AddChild(queue, pos);
        if (rewardItem == null)
            return;

        GuiPanel prev = null;
        // Totals per frame index: a countable item adds its Count and any other item adds 1, so
        // two countable items of count 3 with the same frame index give 6.
        for (int j = 0; j < rewardItem.Items.Count; j++)
            if (countByFrameIndex.ContainsKey(rewardItem.Items[j].ItemGUICard.FrameIndex))
            {
                countByFrameIndex[rewardItem.Items[j].ItemGUICard.FrameIndex] += (int)((rewardItem.Items[j] as ItemCountable)?.Count ?? 1);
            }
            else
            {
                countByFrameIndex.Add(rewardItem.Items[j].ItemGUICard.FrameIndex, 0);
                countByFrameIndex[rewardItem.Items[j].ItemGUICard.FrameIndex] += (int)((rewardItem.Items[j] as ItemCountable)?.Count ?? 1);
            }

        for (int i = 0; i < rewardItem.Items.Count; i++)
        {
            // The key is removed after the first item with that frame index is drawn, so later
            // items that share it are skipped here.
            if (!countByFrameIndex.ContainsKey(rewardItem.Items[i].ItemGUICard.FrameIndex))
                continue;

            var itemPanel = new GuiPanel();

            itemPanel.AddChild(new GuiImage(imagePlate));

            var atlas = new GuiAtlasImage();
            atlas.GuiCard = rewardItem.Items[i].ItemGUICard;
            itemPanel.AddChild(atlas);

            // Stacked copies are capped at two: a total of 6 draws two copies and a total of 1
            // draws one.
            int count = Mathf.Min(2, countByFrameIndex[rewardItem.Items[i].ItemGUICard.FrameIndex]);
            for (int j = 0; j < count; j++)
            {
                var innerPanel = new GuiPanel();

                innerPanel.AddChild(new GuiImage(imagePlate));

                var innerAtlas = new GuiAtlasImage();
                innerAtlas.GuiCard = rewardItem.Items[i].ItemGUICard;
                innerPanel.AddChild(innerAtlas);

                innerPanel.SizeX = atlas.SizeX + 5;
                innerPanel.SizeY = atlas.SizeY;

                itemPanel.AddChild(innerPanel, new Vector2(-stackOffsetX * (j + 1), -stackOffsetY * (j + 1)));
            }

            if (prev != null)
                prev.SizeX = atlas.SizeX + stackOffsetX * count;

            itemPanel.SizeY = atlas.SizeY;
            queue.AddChild(itemPanel);
            queue.AddChild(new GuiSpaceX(10));

            prev = itemPanel;
            countByFrameIndex.Remove(rewardItem.Items[i].ItemGUICard.FrameIndex);
        }
    }

    public override void PeriodicUpdate()
    {
        base.PeriodicUpdate();

        string bonusText = string.Empty;

        // Entries are joined with the %br% marker, and countable items get their count before the
        // name.
        foreach (var item in StaticCards.GlobalCard.FriendBonus.Items)
            bonusText += (item is ItemCountable ? (item as ItemCountable).Count + " " : string.Empty) + item.ItemGUICard.Name + "%br%";

        bonus.Text = bonusText;

        var recruits = new List<Player>(Game.Me.Friends.Recruits);
        int toShow = recruits.Count;

        // Rows are removed from the front or appended until there is one per recruit, and then
        // every row is rebound in list order, so a row may now show a different player. Example: 3
        // rows and 1 recruit remove the first two rows.
        while (scroll.Children.Count > toShow)
            scroll.RemoveChild(scroll.Children[0]);

        while (scroll.Children.Count < toShow)
            scroll.AddChild(new FriendItem());

        var items = scroll.ChildrenOfType<FriendItem>();
        for (int i = 0; i < toShow; i++)
            items[i].SetPlayer(recruits[i]);

        SetRecruitBonusLevel();
    }

    public void SetRecruitBonusLevel()
    {
        if (currentRecruitBonusLevel != Game.Me.Friends.RequiredRecruitLevel)
            waitForRecruitLevel.Text = BsgoLocalization.Get("%$bgo.friends_invites.wait_for_friends%", Game.Me.Friends.RequiredRecruitLevel);
    }

    /// <summary>
    /// One 150×38 row with the friend icon at the left and the name above the localized level line.
    /// </summary>
    private class FriendItem : GuiPanel
    {
        private readonly GuiImage avatar = new GuiImage("GUI/InfoJournal/InviteFriends/friend_icon");

        private readonly GuiLabel name = new GuiLabel(Options.FontBGM_BT, 12);
        private readonly GuiLabel level = new GuiLabel(Options.ColorDarkened, Options.FontBGM_BT, 12);

        public FriendItem()
        {
            Size = new Vector2(150, 38);

            AddChild(avatar, Align.MiddleLeft, new Vector2(20, 0));

            AddChild(name, new Vector2(60, 6));
            AddChild(level, new Vector2(60, 20));
        }

        public void SetPlayer(Player player)
        {
            name.Text = player.Name;
            level.Text = BsgoLocalization.Get("%$bgo.friends_invites.level%", player.Level);
        }
    }
}
