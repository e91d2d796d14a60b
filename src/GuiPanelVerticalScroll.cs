using UnityEngine;

namespace Gui
{
	/// <summary>
	/// A scrolling list: its children stacked top to bottom.
	/// </summary>
	public class GuiPanelVerticalScroll : GuiPanel
	{
		public bool RenderScrollLines = true;

		public override void AddChild(GuiElement child)
		{
			base.AddChild(child);
			this.LayOut(new Vector2(0, 1));
		}

		public override void RemoveChild(GuiElement child)
		{
			base.RemoveChild(child);
			this.LayOut(new Vector2(0, 1));
		}
	}
}
