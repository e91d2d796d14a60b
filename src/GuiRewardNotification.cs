using System;
using System.Collections.Generic;
using Gui;

/// <summary>
/// A dialog of items received, under a text; OnClose is what its closing runs.
/// </summary>
public class GuiRewardNotification : GuiDialog
{
	public readonly string Text;
	public readonly List<ShipItem> Items;
	public readonly Action OnClose;

	public GuiRewardNotification(string text, List<ShipItem> items, Action onClose)
	{
		this.Text = text;
		this.Items = items;
		this.OnClose = onClose;
		this.CloseButton.Pressed += this.OnClose;
	}
}
