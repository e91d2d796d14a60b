/*
 * A ship: hull points in its props, module bindings, and spots on its model keyed by uint hash.
 * GetObjectPoint looks a spot up by its hash.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ship : SpaceObject
{
	public ShipProps Props = new ShipProps();
	public ShipBindings Bindings = new ShipBindings();
	public readonly Dictionary<uint, FixingSpot> ObjectPoints = new Dictionary<uint, FixingSpot>();

	public FixingSpot GetObjectPoint(uint hash)
	{
		FixingSpot spot;
		// TryGetValue leaves spot null on a missing hash, so callers get null rather than an
		// exception.
		ObjectPoints.TryGetValue(hash, out spot);
		return spot;
	}
}

public class ShipProps
{
	public float HullPoints;
	public float MaxHullPoints;
}

public class ShipBindings
{
	public List<ShipModuleBinding> ModuleBindings = new List<ShipModuleBinding>();
}

public class ShipModuleBinding
{
	public uint ObjectPointHash;
	public ShipModule Module;
}

public class ShipModule
{
	public string CylonPrefab;
	public string ColonialPrefab;
}

/// <summary>
/// A point on the ship's model where modules are mounted.
/// </summary>
public class FixingSpot
{
	public Transform Transform;

	public FixingSpot(Transform transform)
	{
		this.Transform = transform;
	}
}
