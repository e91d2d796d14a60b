/*
 * Instantiates module prefabs on a Ship's fixing spots and hides them with the LOD switch. Start
 * requires a Cylon or Colonial Ship and starts BuildModules when ShowModules is on or the object
 * is the player's. The coroutine waits for a PlayerShip to spawn, then requests each binding's
 * faction prefab from AssetCatalogue. It installs a copy at each spot and records the instances
 * and their first renderers. RemoveModules destroys them so that EnableModules can build them
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using Unity5AssetHandling;
using UnityEngine;


public class Modules : SingleLODListener
{
	public static bool ShowModules { get; set; }

	private Ship ship;

	private readonly List<Renderer> renderers = new List<Renderer>();
	private readonly List<GameObject> moduleInstances = new List<GameObject>();

	private void Start()
	{
		ship = SpaceObject as Ship;
		// A non-null SpaceObject of another faction stops here; a null SpaceObject passes on to
		// the next check.
		if(SpaceObject != null && SpaceObject.Faction != Faction.Cylon && SpaceObject.Faction != Faction.Colonial)
		{
			Debug.LogWarning("No module bindings defined for faction: " + SpaceObject.Faction + " Object: " + SpaceObject.PrefabName);
			return;
		}

		// In an editor level a missing Ship is allowed, and BuildModules then exits at once.
		if (ship == null && !SectorEditorHelper.IsEditorLevel())
		{
			Debug.LogError("Modules have to be attached to Ship. GameObject: " + gameObject.name + " SpaceObject: " + SpaceObject);
			return;
		}

		if (ShowModules || this.SpaceObject.IsMe)
		{
			StartCoroutine(BuildModules());
		}

	}

	IEnumerator BuildModules()
	{
		// Stops a repeated EnableModules from duplicating instances. RemoveModules empties the
		// list so they can be built again. Without a ship (an editor level) nothing is built.
		if (moduleInstances.Count > 0 || ship == null)
		{
			yield break;
		}

		// Yielding 0 resumes on the next frame, polling until the player ship has spawned in the
		// sector.
		while (ship is PlayerShip && !((PlayerShip) ship).SpawnedInSector)
		{
			yield return 0;
		}

		foreach (var bind in ship.Bindings.ModuleBindings)
		{
			// Bindings whose point is not a FixingSpot are skipped.
			FixingSpot spot = ship.GetObjectPoint(bind.ObjectPointHash) as FixingSpot;
			if (spot != null)
			{
				var prefabName = string.Empty;
				if (ship.Faction == Faction.Cylon)
				{
					prefabName = bind.Module.CylonPrefab;
				}
				else if (ship.Faction == Faction.Colonial)
				{
					prefabName = bind.Module.ColonialPrefab;
				}

				// Catalogue keys carry the extension, so a CylonPrefab named "Turret" is requested
				// as "Turret.prefab".
				prefabName += ".prefab";

				var moduleRequest = AssetCatalogue.Instance.Request(prefabName, false);
				// Polls every frame, so modules load one after another in binding order.
				while (!moduleRequest.IsDone)
				{
					yield return 0;
				}

				if (moduleRequest.Asset != null)
				{
					// A spot with children gets one copy per direct child; a spot without children
					// gets one copy on itself.
					if (spot.Transform.childCount == 0)
					{
						this.InstallModule(moduleRequest.Asset, spot.Transform);
					}
					else
					{
						foreach (Transform childTransform in spot.Transform)
						{
							this.InstallModule(moduleRequest.Asset, childTransform);
						}
					}
				}
			}
		}

		// New renderers are shown only at Level 0 and hidden at every other level.
		this.OnSwitched(this.Level == 0);
	}

	/// <summary>
	/// Re-runs Start's checks; BuildModules refuses to build while any instances exist.
	/// </summary>
	public void EnableModules()
	{
		Start();
	}

	public void RemoveModules()
	{
		if (moduleInstances == null || moduleInstances.Count == 0)
		{
			return;
		}

		foreach (GameObject instance in moduleInstances)
		{
			Destroy(instance);
		}
		moduleInstances.Clear();
		// Clearing renderers as well keeps OnSwitched from touching destroyed objects.
		renderers.Clear();
	}

	private void InstallModule(UnityEngine.Object module, Transform target)
	{
		var instance = (GameObject) Instantiate(module);
		// A zeroed local transform places the module exactly on the target, aligned with it and at
		// unit local scale.
		instance.transform.parent = target;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = Vector3.one;
		
		// Only each instance's first renderer is tracked, so only that renderer is toggled by
		// OnSwitched.
		this.renderers.Add(instance.GetComponentInChildren<Renderer>());
		
		this.moduleInstances.Add(instance);
	}
	
	protected override void OnSwitched(bool value)
	{
		for (int i = 0; i < renderers.Count ; i++)
		{
			this.renderers[i].enabled = value;
		}
	}

}
