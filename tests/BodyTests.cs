/*
 * Drives the level-of-detail scripts through their inspector setup and then through distance
 * changes. Prefab turns a tree into an asset, and EditorReset runs Reset on it without Awake,
 * which fills the renderer groups and limits from the children; Instantiate then copies that
 * setup. Setting SqrDistance picks a level from the limits, enables only that level's renderers
 * and sends messages to the other scripts on the object.
 */
using UnityEngine;
using Xunit;

public class BodyTests : EngineTest
{
	/// <summary>
	/// Records the two messages a body sends to the scripts beside it: the last renderer array it
	/// switched to, and how often it reported having no renderer.
	/// </summary>
	private class RendererSpy : MonoBehaviour
	{
		public Renderer[] Changed;
		public int Nulled;

		private void OnRendererChanged(Renderer[] renderers)
		{
			this.Changed = renderers;
		}

		private void OnRendererNulled()
		{
			this.Nulled++;
		}
	}

	[Fact]
	public void BodyShowsOnlyTheCurrentLevelWithItsChildrenAndTellsTheOtherScripts()
	{
		GameObject prefab = new GameObject("ship");
		// Only children whose names end in a level suffix become levels, matched without regard to
		// case (hull_LOD1 counts), so the plain hull child is left out; part, a child of
		// hull_lod0, is not a level of its own but is switched along with it.
		AddRenderer("part", AddRenderer("hull_lod0", prefab).gameObject);
		AddRenderer("hull_LOD1", prefab);
		AddRenderer("hull", prefab);
		// Reset runs on the asset before the spy exists and before any instance; the spy is added
		// afterwards so that Instantiate copies both.
		EditorReset(Prefab(prefab).AddComponent<Body>());
		prefab.AddComponent<RendererSpy>();
		var go = (GameObject)Object.Instantiate(prefab);
		var body = go.GetComponent<Body>();
		var spy = go.GetComponent<RendererSpy>();
		// Children keep the order in which they were parented, so index 0 is hull_lod0 and index 1
		// is hull_LOD1.
		Renderer lod0 = go.transform.GetChild(0).GetComponent<Renderer>();
		Renderer part = lod0.transform.GetChild(0).GetComponent<Renderer>();
		Renderer lod1 = go.transform.GetChild(1).GetComponent<Renderer>();
		Assert.Equal(new[] { lod0, lod1 }, body.Renderers);
		// One limit per level, 1000 apart: level 0 reaches to 1000 and level 1 to 2000.
		Assert.Equal(new[] { 1000f, 2000f }, body.LevelLimits);
		Assert.False(lod0.enabled || part.enabled || lod1.enabled);

		// SqrDistance is squared: 10 is a distance of about 3.2, under the first limit of 1000, so
		// level 0 shows, with part following its parent's renderer.
		body.SqrDistance = 10f;
		Assert.True(lod0.enabled && part.enabled);
		Assert.False(lod1.enabled);
		Assert.Equal(new[] { lod0 }, spy.Changed);

		// 1500 lies between 1000 and 2000, so the body moves to level 1, and the switch sends one
		// OnRendererNulled to the spy.
		body.SqrDistance = 1500f * 1500f;
		Assert.False(lod0.enabled || part.enabled);
		Assert.True(lod1.enabled);
		Assert.Equal(lod1, body.ActiveRenderer);
		Assert.Equal(1, spy.Nulled);

		// ReloadSkin turns the current level's renderer back on after something else has switched
		// it off.
		lod1.enabled = false;
		body.ReloadSkin();
		Assert.True(lod1.enabled);

		// 5000 is past the last limit, so no level shows and ActiveRenderer is null; the nulled
		// count has risen by two since level 1.
		body.SqrDistance = 5000f * 5000f;
		Assert.False(lod0.enabled || part.enabled || lod1.enabled);
		Assert.Null(body.ActiveRenderer);
		Assert.Equal(3, spy.Nulled);
	}

	[Fact]
	public void ResetWithoutLodChildrenKeepsOneEmptyLevel()
	{
		var body = Prefab(new GameObject("rock")).AddComponent<Body>();
		EditorReset(body);
		// A body with no suffixed children still gets one level, holding a null renderer, with the
		// default limit of 1000; an instance of it then takes a level-0 distance with that null
		// renderer.
		Assert.Equal(new Renderer[1], body.Renderers);
		Assert.Equal(new[] { 1000f }, body.LevelLimits);
		((GameObject)Object.Instantiate(body.gameObject)).GetComponent<Body>().SqrDistance = 10f;
		var multi = Prefab(new GameObject("rocks")).AddComponent<MultiBody>();
		EditorReset(multi);
		// MultiBody follows the same rule: one group and one limit.
		Assert.Single(multi.Renderers);
		Assert.Equal(new[] { 1000f }, multi.LevelLimits);
	}

	[Fact]
	public void MultiBodySwitchesGroupsOfRenderers()
	{
		GameObject prefab = new GameObject("station");
		GameObject lod0 = new GameObject("station_lod0");
		// Here the levels are plain objects with their renderers below them: a and its child b in
		// level 0, and c in level 1.
		lod0.transform.parent = prefab.transform;
		AddRenderer("b", AddRenderer("a", lod0).gameObject);
		GameObject lod1 = new GameObject("station_lod1");
		lod1.transform.parent = prefab.transform;
		AddRenderer("c", lod1);
		EditorReset(Prefab(prefab).AddComponent<MultiBody>());
		// The test writes a new group into the asset's array before Instantiate, putting a null
		// ahead of c, so the copy's level 1 holds a null element that switching has to pass over.
		RendererArray[] groups = prefab.GetComponent<MultiBody>().Renderers;
		groups[1] = new RendererArray(new[] { null, groups[1].Elements[0] });
		prefab.AddComponent<RendererSpy>();
		var go = (GameObject)Object.Instantiate(prefab);
		var body = go.GetComponent<MultiBody>();
		var spy = go.GetComponent<RendererSpy>();
		Renderer a = go.transform.Find("station_lod0/a").GetComponent<Renderer>();
		Renderer b = go.transform.Find("station_lod0/a/b").GetComponent<Renderer>();
		Renderer c = go.transform.Find("station_lod1/c").GetComponent<Renderer>();
		Assert.Equal(new[] { 1000f, 2000f }, body.LevelLimits);
		Assert.False(a.enabled || b.enabled || c.enabled);

		body.SqrDistance = 10f;
		Assert.True(a.enabled && b.enabled);
		// A group's whole renderer array goes out with OnRendererChanged, including the nested b.
		Assert.Equal(new[] { a, b }, spy.Changed);

		body.SqrDistance = 1500f * 1500f;
		Assert.False(a.enabled || b.enabled);
		Assert.True(c.enabled);

		body.SqrDistance = 5000f * 5000f;
		Assert.False(c.enabled);
		Assert.Null(body.ActiveRenderers);
		// Two OnRendererNulled messages arrive in all over the two later switches.
		Assert.Equal(2, spy.Nulled);
	}

	[Fact]
	public void BodyStringRefBuildsGroupsFromPathsAndSkipsABadOne()
	{
		// Made inactive so that rendererPath and LevelLimits are in place before Awake, which
		// SetActive(true) then runs.
		GameObject go = Inactive("station");
		GameObject hull = new GameObject("hull");
		hull.transform.parent = go.transform;
		Renderer near = AddRenderer("near", hull);
		Renderer far = AddRenderer("far", hull);
		var body = go.AddComponent<BodyStringRef>();
		// The bad path is logged and its level is kept empty rather than dropped: at 1500 (level
		// 1) nothing shows, and far still answers to level 2 at 2500.
		body.rendererPath = new[] { "hull/near", "hull/missing", "hull/far" };
		body.LevelLimits = new[] { 1000f, 2000f, 3000f };
		go.SetActive(true);
		Assert.Contains(this.Logs, l => l.Contains("Invalid RendererPath: hull/missing"));

		body.SqrDistance = 10f;
		Assert.True(near.enabled);
		body.SqrDistance = 1500f * 1500f;
		Assert.False(near.enabled || far.enabled);
		body.SqrDistance = 2500f * 2500f;
		Assert.True(far.enabled);
	}

	[Fact]
	public void SingleLodListenerIsOnWithinItsLimitAndOffBeyond()
	{
		// A single limit of 1000 turns the script itself on and off: 1001 squared is past it, and
		// 999 squared is within it.
		GameObject go = Inactive("light");
		var revolving = go.AddComponent<Revolving>();
		revolving.LevelLimit = 1000f;
		go.SetActive(true);

		revolving.SqrDistance = 1001f * 1001f;
		Assert.False(revolving.enabled);
		revolving.SqrDistance = 999f * 999f;
		Assert.True(revolving.enabled);
	}

	[Fact]
	public void RevolvingSpinsOnlyWhileItsRendererIsVisible()
	{
		GameObject go = Inactive("rock");
		Renderer renderer = go.AddComponent<MeshRenderer>();
		var revolving = go.AddComponent<Revolving>();
		// The axis and speed are fixed so the rotation is known: ten 0.1 s frames at 90 per second
		// turn forward by 90 degrees about up.
		revolving.RandomAxis = false;
		revolving.RandomVelocity = false;
		revolving.Axis = Vector3.up;
		revolving.Velocity = 90f;
		go.SetActive(true);

		Run(1f);
		Vector3 expected = Quaternion.AngleAxis(90f, Vector3.up) * Vector3.forward;
		Assert.True((go.transform.rotation * Vector3.forward - expected).sqrMagnitude < 1e-4f);

		// With its renderer off, the object keeps its last rotation through another second.
		renderer.enabled = false;
		Run(1f);
		Assert.True((go.transform.rotation * Vector3.forward - expected).sqrMagnitude < 1e-4f);

		// After OnRendererNulled the script stops spinning even when the renderer comes back on,
		// so the rotation still matches.
		revolving.SendMessage("OnRendererNulled");
		renderer.enabled = true;
		Run(1f);
		Assert.True((go.transform.rotation * Vector3.forward - expected).sqrMagnitude < 1e-4f);
	}

	[Fact]
	public void GearboxSetsTheEnginesFromGearAndMarchSpeed()
	{
		GameObject prefab = Prefab(new GameObject("ship"));
		new GameObject("thruster").transform.parent = prefab.transform;
		prefab.transform.GetChild(0).gameObject.AddComponent<ShipEngine>();
		new GameObject("glow").transform.parent = prefab.transform;
		// The glow engine is left out of Engines; only the thruster, which has the default type,
		// is kept.
		prefab.transform.GetChild(1).gameObject.AddComponent<ShipEngine>().engineComponentType = ShipEngine.EngineComponentType.Glow;
		EditorReset(prefab.AddComponent<Gearbox>());
		var go = (GameObject)Object.Instantiate(prefab);
		var gearbox = go.GetComponent<Gearbox>();
		ShipEngine thruster = go.transform.GetChild(0).GetComponent<ShipEngine>();
		ShipEngine glow = go.transform.GetChild(1).GetComponent<ShipEngine>();
		Assert.Equal(new[] { thruster }, gearbox.Engines);
		// SetModel ties the ship's movement controller to the instance; each Host.Frame then
		// carries the controller's current gear into the engine states.
		var controller = new MovementController { Gear = Gear.Regular, MarchSpeed = 9.9f };
		new Ship { MovementController = controller }.SetModel(go);

		Host.Frame(0.1f);
		Assert.Equal(ShipEngine.EngineState.Regular, thruster.State);
		controller.Gear = Gear.Boost;
		Host.Frame(0.1f);
		Assert.Equal(ShipEngine.EngineState.Boost, thruster.State);
		// Regular with a march speed of 9.9 gives Regular, and with 10 gives Mid, so the step to
		// Mid lies above 9.9 and at or below 10.
		controller.Gear = Gear.Regular;
		controller.MarchSpeed = 10f;
		Host.Frame(0.1f);
		Assert.Equal(ShipEngine.EngineState.Mid, thruster.State);
		controller.Gear = Gear.None;
		Host.Frame(0.1f);
		Assert.Equal(ShipEngine.EngineState.Off, thruster.State);
		Assert.Equal(ShipEngine.EngineState.Off, glow.State);

		// 1e12 is a distance of a million, far past the limit, which disables both the gearbox and
		// the thruster.
		gearbox.SqrDistance = 1e12f;
		Assert.False(thruster.enabled || gearbox.enabled);
	}
}
