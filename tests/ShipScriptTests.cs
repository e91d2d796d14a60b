/*
 * Drives ship, module, scan, planet and gizmo scripts through the test host and checks what they
 * write into materials, transforms and the log. Each test builds its GameObjects inactive, adds
 * components, then activates them, so the components are set up before they start. Models are
 * attached through SetModel, and the effects are observed after Host.Frame or Run advances
 * simulated time. ShipWithModules and Barrels are shared setup and lookup helpers for the two
 * module tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShipScriptTests : EngineTest
{
	[Fact]
	public void DamagedHullWritesDamageAndRustFromTheHullPoints()
	{
		GameObject go = Inactive("ship");
		var hull = new Material(Shader.Find("Hull"));
		hull.SetFloat("_Damage", 0f);
		hull.SetColor("_RustColor", Color.red);
		Renderer renderer = AddRenderer("hull", go);
		renderer.sharedMaterial = hull;
		var damaged = go.AddComponent<DamagedHull>();
		go.SetActive(true);
		var ship = new Ship();
		ship.Props.HullPoints = 250f;
		ship.Props.MaxHullPoints = 500f;
		ship.SetModel(go);

		Host.Frame(0.1f);
		// The per-renderer material gets the value, while the shared hull material keeps its 0, as
		// the check two lines down expects.
		Assert.Equal(0.25f, renderer.material.GetFloat("_Damage"), 4);
		// Rust stays clear until Rusty is set.
		Assert.Equal(Color.clear, renderer.material.GetColor("_RustColor"));
		Assert.Equal(0f, hull.GetFloat("_Damage"));

		// At 210 the formula would give 0.58², yet the previous 0.25 is still expected. The drop
		// to 190 is expected to change it.
		ship.Props.HullPoints = 210f;
		Host.Frame(0.1f);
		Assert.Equal(0.25f, renderer.material.GetFloat("_Damage"), 4);

		ship.Props.HullPoints = 190f;
		damaged.Rusty = true;
		Host.Frame(0.1f);
		Assert.Equal(0.62f * 0.62f, renderer.material.GetFloat("_Damage"), 4);
		Assert.Equal(Color.red, renderer.material.GetColor("_RustColor"));
	}

	/// <summary>
	/// Binds one module to two object points. Point 1 is a spot with two children, left and right,
	/// and point 2 is a bare transform with none. Only the colonial prefab is registered, so other
	/// factions find nothing to load.
	/// </summary>
	private (Ship, Modules, Transform, Transform) ShipWithModules(Faction faction)
	{
		GameObject prefab = new GameObject("turret");
		AddRenderer("barrel", prefab);
		Resources.Add("modules/turret_colonial", prefab);

		GameObject go = Inactive("ship");
		GameObject spot = new GameObject("spot");
		spot.transform.parent = go.transform;
		new GameObject("left").transform.parent = spot.transform;
		new GameObject("right").transform.parent = spot.transform;
		GameObject bare = new GameObject("bare");
		bare.transform.parent = go.transform;
		var modules = go.AddComponent<Modules>();
		go.SetActive(true);

		var ship = new Ship { Faction = faction, IsMe = true };
		var module = new ShipModule { ColonialPrefab = "modules/turret_colonial", CylonPrefab = "modules/turret_cylon" };
		ship.Bindings.ModuleBindings.Add(new ShipModuleBinding { ObjectPointHash = 1, Module = module });
		ship.Bindings.ModuleBindings.Add(new ShipModuleBinding { ObjectPointHash = 2, Module = module });
		ship.ObjectPoints[1] = new FixingSpot(spot.transform);
		ship.ObjectPoints[2] = new FixingSpot(bare.transform);
		ship.SetModel(go);
		return (ship, modules, spot.transform, bare.transform);
	}

	/// <summary>
	/// Collects every renderer under both fixing spots, so the count of built barrels can be
	/// checked in one place.
	/// </summary>
	private static List<Renderer> Barrels(Transform spot, Transform bare)
	{
		var barrels = new List<Renderer>(spot.GetComponentsInChildren<Renderer>());
		barrels.AddRange(bare.GetComponentsInChildren<Renderer>());
		return barrels;
	}

	[Fact]
	public void ModulesBuildAtTheFixingSpotsAndShowOnlyAtLevelZero()
	{
		var (_, modules, spot, bare) = ShipWithModules(Faction.Colonial);
		Host.Frame(0.1f);
		// A spot with children gets one module per child. The bare spot gets its module directly,
		// at unit local scale.
		Assert.Equal(1, spot.GetChild(0).childCount);
		Assert.Equal(1, spot.GetChild(1).childCount);
		Assert.Equal(1, bare.childCount);
		Assert.Equal(Vector3.one, bare.GetChild(0).localScale);
		List<Renderer> barrels = Barrels(spot, bare);
		// Two modules on left and right plus one on bare makes three barrels, all hidden before
		// any distance is set.
		Assert.Equal(3, barrels.Count);
		Assert.All(barrels, r => Assert.False(r.enabled));

		// A small squared distance shows the modules and a huge one hides them again.
		modules.SqrDistance = 10f;
		Assert.All(barrels, r => Assert.True(r.enabled));
		modules.SqrDistance = 1e12f;
		Assert.All(barrels, r => Assert.False(r.enabled));

		// Enabling again must not duplicate the three barrels. After RemoveModules, though, it
		// rebuilds them.
		modules.EnableModules();
		Host.Frame(0.1f);
		Assert.Equal(3, Barrels(spot, bare).Count);

		modules.RemoveModules();
		Host.Frame(0.1f);
		Assert.Empty(Barrels(spot, bare));
		modules.EnableModules();
		Host.Frame(0.1f);
		Assert.Equal(3, Barrels(spot, bare).Count);
	}

	[Fact]
	public void ModulesRefuseOtherFactionsAndWaitForAPlayerShipToSpawn()
	{
		// A neutral ship has no bindings for its faction, so only a log line appears.
		var (_, _, spot, bare) = ShipWithModules(Faction.Neutral);
		Host.Frame(0.1f);
		Assert.Contains(this.Logs, l => l.Contains("No module bindings defined for faction: Neutral"));
		Assert.Empty(Barrels(spot, bare));

		GameObject prefab = new GameObject("turret");
		AddRenderer("barrel", prefab);
		Resources.Add("turret", prefab);
		GameObject go = Inactive("player");
		var modules = go.AddComponent<Modules>();
		go.SetActive(true);
		var ship = new PlayerShip { Faction = Faction.Cylon, IsMe = true };
		ship.Bindings.ModuleBindings.Add(new ShipModuleBinding { ObjectPointHash = 1, Module = new ShipModule { CylonPrefab = "turret" } });
		ship.ObjectPoints[1] = new FixingSpot(go.transform);
		ship.SetModel(go);
		// Half a second is not enough: the player ship's modules wait for SpawnedInSector, then
		// build on the next frame.
		Run(0.5f);
		Assert.Equal(0, go.transform.childCount);
		ship.SpawnedInSector = true;
		Host.Frame(0.1f);
		Assert.Equal(1, go.transform.childCount);
	}

	[Fact]
	public void ScannedRunsTheFiveSecondScanThenTintsAndCallsBackOnce()
	{
		var scan = new Material(Shader.Find("Scan"));
		new GameObject("exposer").AddComponent<SpaceExposer>().scanMaterial = scan;
		GameObject go = Inactive("asteroid");
		go.AddComponent<BoxCollider>().size = new Vector3(10, 40, 20);
		Renderer rock = AddRenderer("rock_lod0", go);
		var body = go.AddComponent<Body>();
		body.Renderers = new[] { rock };
		body.LevelLimits = new[] { 1000f };
		var scanned = go.AddComponent<Scanned>();
		go.SetActive(true);
		body.SqrDistance = 10f;

		int calls = 0;
		scanned.Complete = () => calls++;
		// The second BeginScan arrives while the first is running and is ignored, so the green
		// wave and Count 0 stay in effect.
		scanned.BeginScan(new ItemCountable { Count = 0 }, null, Color.green);
		scanned.BeginScan(new ItemCountable { Count = 3 }, null, Color.blue);
		Assert.Equal(2, go.transform.childCount);
		// Child 0 is the rock renderer and child 1 is the scan clone, scaled 1.01.
		GameObject clone = go.transform.GetChild(1).gameObject;
		Assert.Equal(1.01f, clone.transform.localScale.x, 4);
		var effect = clone.GetComponent<ScannerEffect>();
		// Radius 40 is the largest collider extent (10, 40, 20), and the scanner distance of 80 is
		// twice that.
		Assert.Equal(40f, effect.radius);
		Assert.Equal(Color.green, effect.waveColor);
		Assert.Equal(80f, effect.scannerPosition.GetComponent<ScannerScript>().Distance);
		// The clone gets its own copy of the exposer's scan material.
		Assert.NotSame(scan, clone.GetComponent<Renderer>().sharedMaterial);

		// The callback fires between 4.9 and 5.2 seconds, and the clone is then removed.
		Run(4.9f);
		Assert.Equal(0, calls);
		Run(0.3f);
		Assert.Equal(1, calls);
		Assert.Equal(1, go.transform.childCount);
		// A Count of 0 tints the rock dark red rather than using the passed colour.
		Assert.Equal(new Color(0.5f, 0f, 0f), rock.material.color);

		// A later scan with Count 3 tints blue, but Complete is not expected to fire again.
		scanned.BeginScan(new ItemCountable { Count = 3 }, null, Color.blue);
		Run(5.2f);
		Assert.Equal(1, calls);
		Assert.Equal(Color.blue, rock.material.color);
	}

	[Fact]
	public void PlanetScriptColoursThePlanetAndPointsTheLight()
	{
		GameObject sun = new GameObject("sun");
		sun.tag = "Sun";
		GameObject go = Inactive("planet");
		Renderer renderer = AddRenderer("surface", go);
		var atmosphere = new GameObject("atmosphere").AddComponent<PlanetAtmosphere2>();
		atmosphere.transform.parent = go.transform;
		var script = go.AddComponent<PlanetScript>();
		script.Renderer = renderer;
		script.Athmospere = atmosphere;
		go.SetActive(true);
		var planet = new Planet { Color = Color.red, SpecularColor = Color.white, Shininess = 0.7f };
		planet.SetModel(go);
		Host.Frame(0.1f);
		Assert.Equal(Color.red, renderer.material.GetColor("_Color"));
		Assert.Equal(Color.white, renderer.material.GetColor("_SpecColor"));
		Assert.Equal(0.7f, renderer.material.GetFloat("_Shininess"));
		// The atmosphere's SunPosition is taken from the object tagged Sun.
		Assert.Same(sun.transform, atmosphere.SunPosition);

		GameObject background = Inactive("background planet");
		GameObject light = new GameObject("pivot");
		light.transform.parent = background.transform;
		// The child named Planet.LIGHTDIRNAME under the pivot receives the planet's lightDirection
		// as its local position.
		new GameObject(Planet.LIGHTDIRNAME).transform.parent = light.transform;
		var backgroundScript = background.AddComponent<PlanetScript>();
		backgroundScript.Renderer = AddRenderer("surface", background);
		backgroundScript.RenderInBackground = true;
		background.SetActive(true);
		new Planet { lightDirection = new Vector3(1, 2, 3) }.SetModel(background);
		Host.Frame(0.1f);
		Assert.Equal(new Vector3(1, 2, 3), light.transform.GetChild(0).localPosition);

		GameObject other = Inactive("not a planet");
		other.AddComponent<PlanetScript>();
		other.SetActive(true);
		// Attaching PlanetScript to a plain SpaceObject only logs an error.
		new SpaceObject().SetModel(other);
		Host.Frame(0.1f);
		Assert.Contains(this.Logs, l => l.Contains("PlanetScript have to be attached to Planet"));
	}

	[Fact]
	public void GizmoIconDrawsItsIconAtTheObjectsPosition()
	{
		var icon = new GameObject("marker").AddComponent<GizmoIcon>();
		icon.Name = "waypoint.png";
		icon.transform.position = new Vector3(1, 2, 3);
		Host.Frame(0.1f);
		// The log line records the icon name and world position passed to Gizmos.DrawIcon.
		Assert.Contains(this.Logs, l => l.Contains("Gizmos.DrawIcon waypoint.png at (1.0, 2.0, 3.0)"));
	}
}
