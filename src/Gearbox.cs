/*
 * Maps the movement controller's gear to an engine state on each listed ShipEngine. Regular gear
 * gives Regular below march speed 10, Mid at 10 or above, and Off at speed 0 or below. Boost gear
 * gives Boost, and any other gear gives Off. A state is pushed only when it differs from the last
 * one pushed. OnSwitched toggles this component and its engines together.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gearbox : SingleLODListener
{
	public List<ShipEngine> Engines;

	/// <summary>
	/// Starts at the enum's default value, so a first computed state equal to that default is not
	/// pushed.
	/// </summary>
	private ShipEngine.EngineState lastEngineState;
	private Gear lastGear = Gear.None;

	protected override void OnSwitched(bool value)
	{
		this.enabled = value;
		foreach (ShipEngine shipEngine in Engines)
		{
			if (shipEngine != null)
			{
				shipEngine.enabled = value;
			}
		}
	}
	
	private void Update()
	{
		if (this.SpaceObject == null || this.SpaceObject.MovementControllerNoChecks == null)
		{
			return;
		}
		
		Gear gear = this.SpaceObject.MovementController.Gear;
		// Outside Gear.None the state is recomputed only when the gear changes, so march speed is
		// read only at that moment.
		if (gear ==  Gear.None || gear != lastGear)
		{
			lastGear = gear;
			var engineState = ShipEngine.EngineState.Off;
			switch (gear)
			{
				case Gear.Regular:
					var marchSpeed = this.SpaceObject.MovementController.MarchSpeed;
					if( marchSpeed > 0)
					{
						engineState = marchSpeed < 10 ? ShipEngine.EngineState.Regular : ShipEngine.EngineState.Mid;
					}
					break;
				case Gear.Boost:
					engineState = ShipEngine.EngineState.Boost;
					break;
			}
			
			if (engineState != lastEngineState)
			{
				SetEngineState(engineState);
				lastEngineState = engineState;
			}
		}
	}

	public void SetEngineState(ShipEngine.EngineState engineState)
	{
		for (int i = 0; i < Engines.Count; i++)
		{
			if (Engines[i] == null)
			{
				continue;
			}

			Engines[i].State = engineState;
		}
	}

	/// <summary>
	/// Fills Engines with child ShipEngines, leaving out those of Glow type.
	/// </summary>
	void Reset()
	{
		Engines = new List<ShipEngine>();
		ShipEngine[] engines = gameObject.GetComponentsInChildren<ShipEngine>();
		foreach (ShipEngine shipEngine in engines)
		{
			if (shipEngine.engineComponentType != ShipEngine.EngineComponentType.Glow)
			{
				Engines.Add(shipEngine);

			}
		}
	}
}
