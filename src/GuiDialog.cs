namespace Gui
{
	/// <summary>
	/// A panel shown on its own by the GUI manager.
	/// </summary>
	public class GuiDialog : GuiPanel
	{
	}
}
