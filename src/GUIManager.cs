using System.Collections.Generic;

namespace Gui
{
	/// <summary>
	/// Holds the shown panels and keeps them current through their PeriodicUpdate each frame.
	/// </summary>
	public class GUIManager
	{
		public readonly List<GuiPanel> Panels = new List<GuiPanel>();

		public void AddPanel(GuiPanel panel)
		{
			this.Panels.Add(panel);
		}

		public void RemovePanel(GuiPanel panel)
		{
			this.Panels.Remove(panel);
		}

		public void Update()
		{
			foreach (GuiPanel panel in this.Panels.ToArray())
			{
				panel.PeriodicUpdate();
			}
		}
	}
}
