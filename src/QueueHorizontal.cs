using UnityEngine;

namespace Gui
{
	/// <summary>
	/// A panel that lays its children left to right, each as wide as its SizeX.
	/// </summary>
	public class QueueHorizontal : GuiPanel
	{
		public RewardCard Tooltip;

		public override void AddChild(GuiElement child)
		{
			base.AddChild(child);
			// Laid out again whole, as a child's width may have changed since it was added.
			this.LayOut(new Vector2(1, 0));
		}

		public void SetTooltip(RewardCard reward)
		{
			this.Tooltip = reward;
		}
	}
}
