/// <summary>
/// Builds dialogs; here only a new conversion campaign offer window.
/// </summary>
public static class MessageBoxFactory
{
	public static GuiConversionCampaignOfferWindow CreateConversionCampaignOfferWindow()
	{
		return new GuiConversionCampaignOfferWindow();
	}
}
