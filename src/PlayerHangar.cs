using System.Collections.Generic;

public class PlayerHangar
{
	private HangarShip activeShip = null;
	private readonly Dictionary<ushort, HangarShip> ships = new Dictionary<ushort, HangarShip>();
	public Gui.AnonymousDelegate OnActiveShipChanged = null;

	public HangarShip this[ushort id]
	{
		// Returns null for an unknown id.
		get
		{
			HangarShip ship = null;
			ships.TryGetValue(id, out ship);			
			return ship;
		}
	}
	
	public IEnumerable<HangarShip> Ships
	{
		get
		{
			return ships.Values;
		}
	}
	
	public HangarShip ActiveShip
	{
		get { return activeShip; }
	}
	
	public int ShipCount
	{
		get
		{
			return ships.Values.Count;
		}
	}
	
	public int UpgradeShipCount
	{
		get
		{
			int shipCount = 0;
			foreach (KeyValuePair<ushort, HangarShip> pair in ships)
			{
				if (pair.Value.IsUpgraded) 
				{
					shipCount++;
				}
			}
			
			return shipCount;
		}
	}

	///<summary>
	///Selects ship
	///@brief but sends protocol message through network to server
	///</summary>
	///<note>
	///@param Hangar ship object
	///@returns void
	///</note>
	public void SelectShip (HangarShip ship)
	{
		PlayerProtocol.GetProtocol().SelectShip(ship.ServerID);
	}

	///<summary>
	///Buys a ship
	///@brief but sends protocol message through network to server
	///</summary>
	///<note>
	///@param ship card GUID
	///@returns void
	///</note>
	public void AddShip (uint GUID)
	{
		PlayerProtocol.GetProtocol().AddShip(GUID);
	}

	///<summary>
	///Upgrades a ship
	///@brief but sends protocol message through network to server
	///</summary>
	///<note>
	///@param ship object
	///@returns void
	///</note>
	public void UpgradeShip (HangarShip ship)
	{
		PlayerProtocol.GetProtocol().UpgradeShip(ship.ServerID);
	}

	public void Clear ()
	{
		ships.Clear ();
		activeShip = null;
	}

	/// <summary>
	/// The id must already be in ships, or the dictionary indexer throws. The load handler is
	/// attached only if OnActiveShipChanged is set at this moment.
	/// </summary>
	public void _SetActiveShip (ushort activeShipID)
	{
		this.activeShip = ships[activeShipID];
		if (OnActiveShipChanged != null)
		{
			this.activeShip.IsLoaded.AddHandler (()=>{OnActiveShipChanged();});
		}
	}

	public void _AddShip (HangarShip newShip)
	{
		// A ship replaced under the same ServerID stays active as the new object.
		if (activeShip != null && activeShip.ServerID == newShip.ServerID) 
		{
			activeShip = newShip;
		}
		
		ships[newShip.ServerID] = newShip;
	}

	public void _RemoveShip (ushort shipID)
	{
		ships.Remove(shipID);
	}
}
