using UnityEngine;

/// <summary>
/// A sector event's new state, the faction it is for and where it takes place.
/// </summary>
public class SectorEventStateUpdate
{
	public readonly uint EventGuid;
	public readonly Faction Faction;
	public readonly SectorEventState State;
	public readonly Vector3 Position;
	public readonly float Radius;

	public SectorEventStateUpdate(uint eventGuid, Faction faction, SectorEventState state, Vector3 position, float radius)
	{
		this.EventGuid = eventGuid;
		this.Faction = faction;
		this.State = state;
		this.Position = position;
		this.Radius = radius;
	}
}

public enum SectorEventState : byte
{
	Inactive,
	Active,
	Finished
}
