using UnityEngine;

namespace Gui
{
	/// <summary>
	/// An item icon: the frame of the icon atlas that the GUI card's FrameIndex names. Every frame is
	/// 40x35.
	/// </summary>
	public class GuiAtlasImage : GuiElement
	{
		public GUICard GuiCard;

		public GuiAtlasImage()
		{
			this.Size = new Vector2(40, 35);
		}
	}
}
