using System;
using Gui;

/// <summary>
/// The offer of a conversion campaign, until its end time.
/// </summary>
public class GuiConversionCampaignOfferWindow : GuiDialog
{
	public uint CampaignGuid;
	public DateTime EndTime;

	public void SetDataAndShow(uint campaignGuid, DateTime endTime)
	{
		this.CampaignGuid = campaignGuid;
		this.EndTime = endTime;
		Game.GUIManager.AddPanel(this);
	}
}
