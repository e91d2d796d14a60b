using System.Collections.Generic;
using Gui;

/// <summary>
/// Shows what the server reports for the player: the daily login bonus as a dialog in turn, a
/// system upgrade's result as a notice.
/// </summary>
public static class NotificationManager
{
	public static void ShowDailyLoginBonus(uint loginTimeStamp, List<uint> bonusGuids)
	{
		GuiDialogPopupManager.AddDialogToBeShownNext(new GuiDailyLoginBonus(loginTimeStamp, bonusGuids));
	}

	public static void ShowSystemUpgradeResult(bool successful)
	{
		string text = BsgoLocalization.Get(successful ? "%$bgo.notif.system_upgrade_success%" : "%$bgo.notif.system_upgrade_failed%");
		FacadeFactory.GetInstance().SendMessage(Message.ShowOnScreenNotification, new PlainNotification(text, successful ? NotificationCategory.Important : NotificationCategory.Negative));
	}
}
