using System.Collections.Generic;
using Gui;

/// <summary>
/// The day's login bonus: when the player logged in and the cards of the bonuses.
/// </summary>
public class GuiDailyLoginBonus : GuiDialog
{
	public readonly uint LoginTimeStamp;
	public readonly List<uint> BonusGuids;

	public GuiDailyLoginBonus(uint loginTimeStamp, List<uint> bonusGuids)
	{
		this.LoginTimeStamp = loginTimeStamp;
		this.BonusGuids = bonusGuids;
	}
}
