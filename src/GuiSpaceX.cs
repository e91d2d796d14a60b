using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Empty horizontal space in a queue.
	/// </summary>
	public class GuiSpaceX : GuiElement
	{
		public GuiSpaceX(float width)
		{
			this.Size = new Vector2(width, 0);
		}
	}
}
