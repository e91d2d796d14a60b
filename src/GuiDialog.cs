namespace Gui
{
	/// <summary>
	/// A panel shown on its own by the GUI manager, with a close button that takes it out.
	/// </summary>
	public class GuiDialog : GuiPanel
	{
		public readonly GuiButton CloseButton = new GuiButton(string.Empty, "GUI/Common/btn_close_idle", "GUI/Common/btn_close_hover", "GUI/Common/btn_close_press");

		public GuiDialog()
		{
			this.AddChild(this.CloseButton);
			this.CloseButton.Pressed = () => Game.GUIManager.RemovePanel(this);
		}

		/// <summary>
		/// Moves the child to the end of the children, where it is drawn over the others.
		/// </summary>
		public void BringToFront(GuiElement child)
		{
			this.Children.Remove(child);
			this.Children.Add(child);
		}
	}
}
