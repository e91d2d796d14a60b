/*
 * Turns server notification messages into client UI events. ParseMessage casts the message type to
 * Reply, reads that case's fields from the reader in a fixed order, and mostly posts a
 * ShowOnScreenNotification or another Message through FacadeFactory. Many cases first fetch a
 * catalogue card, duty or mission and defer the display into an IsLoaded handler, so the
 * notification appears only once that data is loaded. Attack and fortification alerts are skipped
 * while the current space level is a story level. Reward, death-bonus, ship-sale and conversion
 * offers are routed through delayed actions, dialogs or an in-game command rather than shown at
 * once.
 */
using System;
using System.Collections.Generic;
using Zenlevel.Core.Mvc.Messaging;
using UnityEngine;

/// <summary>
/// In JumpNotification, Error maps to a Negative notification; any other value maps to Important
/// and cancels the jump sequence.
/// </summary>
public enum JumpErrorSeverity : byte
{
    Error = 0,
    Warning
}

/// <summary>
/// The member name, lowercased, forms a localization key, so renaming a member changes the text
/// looked up.
/// </summary>
public enum JumpErrorReason : byte
{
    InvalidTarget = 0,
    InsufficientCredits,
    RateLimitExceeded,
    Unknown,
    BlockedByPlayer,
    Queued,
    Substitute
}

/// <summary>
/// A class that handles the client-server communication for notifications.
/// </summary>
public class NotificationProtocol : BgoProtocol
{

    #region [server / client packages]

    /// <summary>
    /// The server to client message types.
    /// </summary>
    public enum Reply : ushort
    {
        /// <summary>
        /// Values are the server's wire numbers; unlisted numbers such as 3, 4, 17 or 18 fall to
        /// the default branch.
        /// </summary>
        Message = 1,
        MiningShipUnderAttack = 2,
        OutpostAttacked = 5,
        HeavyFight = 6,
        Experience = 7,
        DutyUpdated = 8,
        OreMined = 9,
        Reward = 10,
        MissionCompleted = 11,
        DailyLoginBonus = 12,
        SystemUpgradeResult = 13,
        EmergencyMessage = 14,
        AugmentItem = 15,
        DeathPaymentBonus = 16,
        JumpBeaconAttacked = 19,
        MonthlyShipSale = 20,
        SectorEventReward = 21,
        SectorEventState = 22,
        SectorEventTasks = 23,
        FtlMissionsOff = 24,
        ErrorMessage = 25,
        SectorFortificationLevel = 26,
        LootMessage = 27,
        InboxMailLimit = 28,
        JumpNotification = 29,
        ConversionCampaignOffer = 30
    }

    #endregion

    #region [Constructors]

    /// <summary>
    /// Create a new notification protocol instance.
    /// </summary>
    public NotificationProtocol()
        : base(ProtocolID.Notification)
    {
    }

    #endregion

    /// <summary>
    /// Parse a notification message from the server.
    /// </summary>
    /// <param name="msgType">The type of the message.</param>
    public override void ParseMessage(ushort msgType, BgoProtocolReader br)
    {
        Reply reply = (Reply)msgType;
        DebugAddMsg(reply);

        switch(reply)
        {
            case Reply.Message:
                // The raw string goes to the debug message list, not to the on-screen
                // notifications.
                string s = br.ReadString();
                DebugMessage.Add(s);
                break;

            case Reply.MiningShipUnderAttack:
                // A missing space level counts as not story, so the alert is still shown outside
                // space.
                if (SpaceLevel.GetLevel() == null || !SpaceLevel.GetLevel().IsStory)
                {
                    uint guiCardGuid = br.ReadGUID();
                    byte damageType = br.ReadByte();
                    bool isYour = br.ReadBoolean();
                    // The notification is built inside the handler, so it is posted only after the
                    // card's data is loaded.
                    GUICard gui = (GUICard)Game.Catalogue.FetchCard(guiCardGuid, CardView.GUI);
                    gui.IsLoaded.AddHandler(() => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new MiningShipUnderAttackNotification(gui, damageType, isYour)));
                }
                break;

            case Reply.OutpostAttacked:
                if (SpaceLevel.GetLevel() == null || !SpaceLevel.GetLevel().IsStory)
                {
                    Faction faction = (Faction)br.ReadByte();
                    uint sectorGuid = br.ReadGUID();
                    byte outpostDamageType = br.ReadByte();

                    GUICard sectorCard = (GUICard)Game.Catalogue.FetchCard(sectorGuid, CardView.GUI);
                    sectorCard.IsLoaded.AddHandler(() => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new OutpostAttackedNotification(faction, sectorCard, outpostDamageType)));
                }
                break;

            case Reply.SectorFortificationLevel:
                if (SpaceLevel.GetLevel() == null || !SpaceLevel.GetLevel().IsStory)
                {
                    Faction outpostFaction = (Faction)br.ReadByte();
                    uint sectorCardGuid = br.ReadGUID();
                    byte fortificationLevel = br.ReadByte();
                    // Four fields in order: faction byte, sector card GUID, level byte, change
                    // type byte.
                    SectorFortificationChangeType changeType = (SectorFortificationChangeType)br.ReadByte();

                    GUICard sectorCard = (GUICard)Game.Catalogue.FetchCard(sectorCardGuid, CardView.GUI);
                    sectorCard.IsLoaded.AddHandler(() => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new SectorFortificationLevelNotification(outpostFaction, sectorCard, fortificationLevel, changeType)));
                }
                break;

            case Reply.HeavyFight:
                if (SpaceLevel.GetLevel() == null || !SpaceLevel.GetLevel().IsStory)
                {
                    uint guiCardGuid = br.ReadGUID();
                    GUICard heavyFightCard = (GUICard)Game.Catalogue.FetchCard(guiCardGuid, CardView.GUI);
                    heavyFightCard.IsLoaded.AddHandler(() => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new HeavyFightNotification(heavyFightCard)));
                }
                break;

            case Reply.Experience:
                // No card is involved, so the experience notification is posted immediately.
                byte prestigeClass = br.ReadByte();
                int experienceAmount = br.ReadInt32();
                FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new ExperienceNotification(prestigeClass, experienceAmount));
                break;

            case Reply.DutyUpdated:
                ushort dutyID = br.ReadUInt16();
                // If the duty book has no entry for the id, nothing is shown.
                Duty duty = Game.Me.DutyBook.GetByID(dutyID);
                if (duty != null)
                {
                    duty.IsLoaded.AddHandler(() => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new DutyUpdatedNotification(duty)));
                }
                break;

            case Reply.OreMined:
                // The as cast gives null when the item is not countable, and that null is passed
                // to the notification.
                ItemCountable item = ItemFactory.ReadItem(br) as ItemCountable;
                FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new OreMinedNotification(item));
                break;

            case Reply.Reward:
                uint rewardGuiCardGuid = br.ReadGUID();
                GUICard rewardGuiCard = (GUICard)Game.Catalogue.FetchCard(rewardGuiCardGuid, CardView.GUI);
                List<ShipItem> rewardItems = ItemFactory.ReadList<ShipItem>(br);
                // Depend is called with the reward items before the handler is added, so the
                // dependency is in place when the toast handler is registered.
                rewardGuiCard.IsLoaded.Depend(rewardItems);
                rewardGuiCard.IsLoaded.AddHandler(() =>
                {
                    Game.GUIManager.AddPanel(new GuiRewardToast(rewardGuiCard, rewardItems));
                    // Awake is called right after the panel is added, inside the same handler.
                    Game.DelayedActions.Awake();
                });
                break;

            case Reply.MissionCompleted:
                ushort missionID = br.ReadUInt16();
                Mission mission = Game.Me.MissionBook.GetByID(missionID);

                // Set the state to completed.
                mission.Status = Mission.State.Completed;

                // Load when ready.
                mission.IsLoaded.AddHandler(
                    () => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new AssignmentCompletedNotification(mission)));
                break;

            case Reply.DailyLoginBonus:
                uint loginTimeStamp = br.ReadUInt32();
                List<uint> dailyBonusGuids = br.ReadUInt32List();
                NotificationManager.ShowDailyLoginBonus(loginTimeStamp, dailyBonusGuids);
                break;

            case Reply.SystemUpgradeResult:
                bool successful = br.ReadBoolean();
                NotificationManager.ShowSystemUpgradeResult(successful);
                break;

            case Reply.EmergencyMessage:
                string message = br.ReadString();
                // For example, a message "alert" becomes the key "%$bgo.alert.description%".
                string emergencyMessage = "%$bgo." + message + ".description%";
                // This ushort is read and discarded so the following float is read from the right
                // position.
                br.ReadUInt16();
                float time = br.ReadSingle();
                FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new EmergencyNotification(emergencyMessage, time));
                break;

            case Reply.AugmentItem:
                List<ShipItem> itemList = ItemFactory.ReadList<ShipItem>(br);
                // The counter is shared by all the lambdas. The dialog is registered once, by
                // whichever handler brings the count up to itemCount. An empty list registers no
                // handlers and shows no dialog.
                int loadedItemCount = 0;
                // The count is taken once, so each handler compares against the list's size at
                // receipt.
                int itemCount = itemList.Count;

                foreach (ShipItem shipItem in itemList)
                {
                    shipItem.ItemGUICard.IsLoaded.AddHandler(
                        () =>
                        {
                            loadedItemCount++;
                            if(loadedItemCount == itemCount)
                            {
                                Game.RegisterDialog(
                                    new GuiRewardNotification(
                                        "%$bgo.notif.augment_loot_item%",
                                        itemList,
                                        Game.DelayedActions.Awake),
                                    true);
                            }
                        });
                }
                break;

            case Reply.DeathPaymentBonus:
                // Both cards are fetched with the same id, once as the GUI view and once as the
                // Reward view.
                uint bonusCardGuid = br.ReadUInt32();
                uint discountAmount = br.ReadUInt32();
                GUICard deathPopupCard = (GUICard) Game.Catalogue.FetchCard(bonusCardGuid, CardView.GUI);
                RewardCard deathPopupBonusCard = (RewardCard) Game.Catalogue.FetchCard(bonusCardGuid, CardView.Reward);
                // Nested handlers: when the reward card loads, a handler is added on the GUI card,
                // and only when that loads too is the popup queued as a delayed action.
                deathPopupBonusCard.IsLoaded.AddHandler(() => deathPopupCard.IsLoaded.AddHandler(() => Game.DelayedActions.Add(() =>
                                                                                                                               {
                                                                                                                                   GuiDeathPopup.Show(deathPopupCard, deathPopupBonusCard, discountAmount);
                                                                                                                                   return true;
                                                                                                                               })));
                break;

            case Reply.JumpBeaconAttacked:
                if (SpaceLevel.GetLevel() == null || !SpaceLevel.GetLevel().IsStory)
                {
                    Faction jumpFaction = (Faction)br.ReadByte();
                    uint sectorGuid = br.ReadGUID();
                    byte damageType = br.ReadByte();
                    GUICard sectorCard = (GUICard)Game.Catalogue.FetchCard(sectorGuid, CardView.GUI);
                    sectorCard.IsLoaded.AddHandler(() => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new BeaconAttackedNotification(jumpFaction, sectorCard, damageType)));
                }
                break;

            case Reply.MonthlyShipSale:
                uint shipSaleCardGuid = br.ReadGUID();
                ShipSaleCard shipSaleCard = (ShipSaleCard)Game.Catalogue.FetchCard(shipSaleCardGuid, CardView.ShipSale);

                shipSaleCard.IsLoaded.AddHandler(()=>Game.DelayedActions.Add(() => {

                    // Exactly one sale picks the single layout; any other length, such as 0, 2 or
                    // 3, picks the triple layout.
                    if (shipSaleCard.ShipSales.Length == 1)
                    {
                        Gui.GuiDialogPopupManager.AddDialogToBeShownNext(new GuiShipSaleSingle(shipSaleCard));
                    }
                    else
                    {
                        Gui.GuiDialogPopupManager.AddDialogToBeShownNext(new GuiShipSaleTriple(shipSaleCard));
                    }

                    return true;
                }));

                break;

            case Reply.SectorEventReward:
                // The event id is read as a plain UInt32, while the card id is read with ReadGUID.
                uint eventGuid = br.ReadUInt32();
                uint cardGuid = br.ReadGUID();
                SectorEventRanking ranking = (SectorEventRanking)br.ReadByte();
                List<ShipItem> items = ItemFactory.ReadList<ShipItem>(br);

                FacadeFactory.GetInstance().SendMessage(
                    Message.SectorEventReward,
                    new SectorEventReward(eventGuid, cardGuid, ranking, items));
                break;

            case Reply.SectorEventState:
                uint sectorEventGuid = br.ReadUInt32();
                Faction sectorFaction = (Faction)br.ReadByte();
                SectorEventState sectorEventState = (SectorEventState)br.ReadByte();
                Vector3 position = br.ReadVector3();
                float radius = br.ReadSingle();

                FacadeFactory.GetInstance().SendMessage(
                    Message.SectorEventStateChanged,
                    new SectorEventStateUpdate(sectorEventGuid, sectorFaction, sectorEventState, position, radius));
                break;

            case Reply.SectorEventTasks:
                uint guid = br.ReadUInt32();
                List<SectorEventTask> tasks = br.ReadEventTaskList();
                // This send passes a message object alone, with no Message id.
                FacadeFactory.GetInstance().SendMessage(new SectorEventTaskMessage(guid, tasks));
                break;

            case Reply.FtlMissionsOff:
                FacadeFactory.GetInstance().SendMessage(Message.FtlMissionsOff);
                break;
            case Reply.ErrorMessage:
                NotificationErrorMessageType errorType = (NotificationErrorMessageType)br.ReadUInt32();
                FacadeFactory.GetInstance().SendMessage(Message.NotificationServerError, errorType);
                break;

            case Reply.LootMessage:
                // Payload layout: a ushort count of items, each followed by a ushort count of
                // bonus pairs, then a ushort count of special actions, then a cargo-full flag.
                ushort lootItemCount = br.ReadUInt16();

                for (int i = 0; i < lootItemCount; i++)
                {
                    ShipItem resourceItem = ItemFactory.ReadItem(br);
                    ushort bonusCount = br.ReadUInt16();
                    // Stays null when an item has no bonuses, so the notification gets null rather
                    // than an empty dictionary.
                    Dictionary<LootBonusType, float> bonusAmounts = null;

                    if(bonusCount > 0)
                    {
                        bonusAmounts = new Dictionary<LootBonusType, float>();
                    }

                    for (int j = 0; j < bonusCount; j++)
                    {
                        LootBonusType bonusType = (LootBonusType)br.ReadUInt16();
                        // The UInt32 amount is stored as a float; a repeated bonus type makes
                        // Dictionary.Add throw ArgumentException.
                        bonusAmounts.Add(bonusType, br.ReadUInt32());
                    }

                    // resourceItem and bonusAmounts are declared inside the loop, so each handler
                    // captures its own item and bonuses.
                    resourceItem.ItemGUICard.IsLoaded.AddHandler(
                        () => FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new LootResourceNotification(resourceItem as ItemCountable, bonusAmounts)));
                }

                ushort specialActionCount = br.ReadUInt16();

                for (int i = 0; i < specialActionCount; i++)
                {
                    SpecialAction action = (SpecialAction)br.ReadUInt16();
                    // Special actions are posted immediately, so they can appear before loot
                    // notifications whose cards are still loading.
                    FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new SpecialActionNotification(action));
                }

                bool cargoFull = br.ReadBoolean();
                // The full-hold notice is only shown when the flag is true.
                if(cargoFull)
                {
                    FacadeFactory.GetInstance().SendMessage(
                        Message.ShowOnScreenNotification,
                        new PlainNotification("bgo.loot_message.full_hold", NotificationCategory.Negative));
                }
            break;

            case Reply.InboxMailLimit:
                uint mailTemplateCardGuid = br.ReadGUID();
                MailTemplateCard mailTemplateCard = (MailTemplateCard)Game.Catalogue.FetchCard(mailTemplateCardGuid, CardView.MailTemplate);
                mailTemplateCard.IsLoaded.AddHandler(
                    () =>
                        {
                            // A null or empty limit message shows nothing in either the
                            // notification or the chat.
                            if (string.IsNullOrEmpty(mailTemplateCard.InboxLimitMessage))
                            {
                                return;
                            }

                            FacadeFactory.GetInstance().SendMessage(
                                Message.ShowOnScreenNotification,
                                new PlainNotification(mailTemplateCard.InboxLimitMessage, NotificationCategory.Negative));
                            FacadeFactory.GetInstance().SendMessage(Message.ChatSystemNegative, mailTemplateCard.InboxLimitMessage);
                        });
                break;

            case Reply.JumpNotification:
                JumpErrorSeverity jumpSeverity = (JumpErrorSeverity)br.ReadByte();
                JumpErrorReason jumpErrorReason = (JumpErrorReason)br.ReadByte();
                // For example, RateLimitExceeded looks up
                // "bgo.jump_notification.ratelimitexceeded".
                string localizedErrorMessage = Gui.BsgoLocalization.Get("bgo.jump_notification." + jumpErrorReason.ToString().ToLowerInvariant());
                NotificationCategory notifCategory = jumpSeverity == JumpErrorSeverity.Error ? NotificationCategory.Negative : NotificationCategory.Important;

                FacadeFactory.GetInstance().SendMessage(
                    Message.ShowOnScreenNotification,
                    new PlainNotification(localizedErrorMessage, notifCategory));

                // Only non-Error severities cancel the local jump sequence and announce
                // FtlJumpCanceled.
                if(jumpSeverity != JumpErrorSeverity.Error)
                {
                    JumpActionsHandler.CancelJumpSequence();
                    FacadeFactory.GetInstance().SendMessage(Message.FtlJumpCanceled);
                }

                // A Substitute reason also writes the same localized text to chat as a negative
                // system line.
                if(jumpErrorReason == JumpErrorReason.Substitute)
                {
                    FacadeFactory.GetInstance().SendMessage(Message.ChatSystemNegative, localizedErrorMessage);
                }

                UnityEngine.Debug.Log(
                    string.Format(
                        "[JumpNotification] Severity: {0} Reason: {1}",
                        jumpSeverity,
                        jumpErrorReason));

                // With Warning and Queued, the client shows an Important notice, cancels the jump,
                // sends FtlJumpCanceled, logs, then sends FtlJumpQueued.
                if(jumpErrorReason == JumpErrorReason.Queued)
                {
                    FacadeFactory.GetInstance().SendMessage(Message.FtlJumpQueued);
                }
                break;

            case Reply.ConversionCampaignOffer:
                uint campaignGuid = br.ReadGUID();
                DateTime endTime = br.ReadDateTime();
                // The offer window is wrapped in an in-game command, so it opens only once the
                // in-game level runs; campaignGuid and endTime are captured for it.
                FacadeFactory.GetInstance().SendMessage(Message.ExecuteWhenIngame, new IngameLevelStartedCommand(() =>
                                                                                                                  {
                                                                                                                      var dialog = MessageBoxFactory.CreateConversionCampaignOfferWindow();
                                                                                                                      dialog.SetDataAndShow(campaignGuid, endTime);
                                                                                                                  }));
                break;

            default:
                // Any value without a case is logged here and nothing else is read from the
                // message.
                DebugUtility.LogError("Unknown MessageType in Notification protocol: " + reply);
                break;
        }
    }
}
