using Gui;

/// <summary>
/// Shown after death: the bonus's card, its reward and the discount on the death payment.
/// </summary>
public class GuiDeathPopup : GuiDialog
{
	public GUICard Card;
	public RewardCard Reward;
	public uint Discount;

	public static void Show(GUICard card, RewardCard reward, uint discount)
	{
		Game.GUIManager.AddPanel(new GuiDeathPopup { Card = card, Reward = reward, Discount = discount });
	}
}
