/*
 * A hangar ship built from a server id and a card guid; its card comes from the catalogue and
 * supplies IsLoaded.
 */
using System.Collections.Generic;

public class HangarShip
{
	public ushort ServerID;
	public bool IsUpgraded;
	public ShipCard Card;
	public List<ShipSlot> Slots = new List<ShipSlot>();

	public Flag IsLoaded
	{
		get { return this.Card.IsLoaded; }
	}

	public HangarShip(ushort serverId, uint cardGuid)
	{
		this.ServerID = serverId;
		this.Card = (ShipCard)Game.Catalogue.FetchCard(cardGuid, CardView.Ship);
	}
}
