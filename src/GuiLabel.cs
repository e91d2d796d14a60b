using UnityEngine;

namespace Gui
{
	/// <summary>
	/// A line of text in a font; text written as a key ("%$key%") shows its localized text.
	/// </summary>
	public class GuiLabel : GuiElement
	{
		private string text = string.Empty;

		public Font Font;
		public int FontSize;
		public Color AllColor = Color.white;
		public TextAnchor Alignment = TextAnchor.UpperLeft;
		public bool WordWrap;

		public GuiLabel(Font font, int fontSize)
		{
			this.Font = font;
			this.FontSize = fontSize;
		}

		public GuiLabel(string text, Font font, int fontSize = 12)
			: this(font, fontSize)
		{
			this.Text = text;
		}

		public GuiLabel(Color color, Font font, int fontSize)
			: this(font, fontSize)
		{
			this.AllColor = color;
		}

		public string Text
		{
			get { return this.text; }
			set { this.text = BsgoLocalization.Get(value); }
		}
	}
}
