using System.Collections.Generic;
using Gui;

/// <summary>
/// A short notice of a reward: its card and the items it gave.
/// </summary>
public class GuiRewardToast : GuiDialog
{
	public readonly GUICard Card;
	public readonly List<ShipItem> Items;

	public GuiRewardToast(GUICard card, List<ShipItem> items)
	{
		this.Card = card;
		this.Items = items;
	}
}
