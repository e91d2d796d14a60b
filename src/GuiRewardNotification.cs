using System;
using System.Collections.Generic;
using Gui;

/// <summary>
/// A dialog of items received, under a text (localized); OnClose is what its closing runs.
/// </summary>
public class GuiRewardNotification : GuiDialog
{
	public readonly string Text;
	public readonly List<ShipItem> Items;
	public readonly Action OnClose;

	public GuiRewardNotification(string text, List<ShipItem> items, Action onClose)
	{
		this.Text = BsgoLocalization.Get(text);
		this.Items = items;
		this.OnClose = onClose;
		this.CloseButton.Pressed += this.OnClose;
	}
}
