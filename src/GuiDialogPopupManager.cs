using System.Collections.Generic;

namespace Gui
{
	/// <summary>
	/// Dialogs shown one after another: the front one is in the GUI manager, and the next is added
	/// once it has been taken out (closed).
	/// </summary>
	public static class GuiDialogPopupManager
	{
		private static readonly Queue<GuiDialog> waiting = new Queue<GuiDialog>();
		private static GuiDialog shown;

		public static void AddDialogToBeShownNext(GuiDialog dialog)
		{
			waiting.Enqueue(dialog);
			Update();
		}

		public static void Update()
		{
			if (waiting.Count > 0 && (shown == null || !Game.GUIManager.Panels.Contains(shown)))
			{
				shown = waiting.Dequeue();
				Game.GUIManager.AddPanel(shown);
			}
		}
	}
}
