using System;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// A button with a text label and a texture for each state (idle, hover, pressed); Pressed runs
	/// when it is pressed.
	/// </summary>
	public class GuiButton : GuiElement
	{
		public readonly GuiLabel Label;
		public readonly Texture2D NormalTexture;
		public readonly Texture2D OverTexture;
		public readonly Texture2D PressedTexture;
		public Action Pressed;

		public GuiButton(string text, string normalTexture, string overTexture, string pressedTexture)
		{
			this.Label = new GuiLabel(text, Options.FontBGM_BT);
			this.NormalTexture = Resources.Load<Texture2D>(normalTexture);
			this.OverTexture = Resources.Load<Texture2D>(overTexture);
			this.PressedTexture = Resources.Load<Texture2D>(pressedTexture);
		}

		public Font Font
		{
			get { return this.Label.Font; }
			set { this.Label.Font = value; }
		}

		public int FontSize
		{
			get { return this.Label.FontSize; }
			set { this.Label.FontSize = value; }
		}
	}
}
