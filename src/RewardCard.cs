/*
 * A reward card's items; GUICard fetches the GUI view of its guid.
 */
using System.Collections.Generic;

public class RewardCard : Card
{
	public List<ShipItem> Items = new List<ShipItem>();

	public GUICard GUICard
	{
		get { return (GUICard)Game.Catalogue.FetchCard(this.CardGUID, CardView.GUI); }
	}
}
