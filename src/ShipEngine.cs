using UnityEngine;

/// <summary>
/// One engine part of a ship model; the Gearbox sets its state.
/// </summary>
public class ShipEngine : MonoBehaviour
{
	public enum EngineState
	{
		Off,
		Regular,
		Mid,
		Boost
	}

	public enum EngineComponentType
	{
		Thruster,
		Glow
	}

	public EngineComponentType engineComponentType;

	public EngineState State;
}
