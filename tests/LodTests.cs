/*
 * Tests how LODScript measures the squared distance from the active camera, and how a listener
 * turns that distance, its limits, its scale and the view distance into a level. Lod builds an
 * inactive object, adds a listener that counts level changes and then the script, activates it,
 * and can hand it to a SpaceObject as its model. The tests cover when the script measures again,
 * the objects pinned at the nearest level, limits kept from an editor reset, and the level
 * boundaries.
 */
using UnityEngine;
using Xunit;

public class LodTests : EngineTest
{
	private class Levels : MultiLODListener
	{
		public int Changes;

		protected override void OnLevelChanged()
		{
			this.Changes++;
		}
	}

	private (LODScript, Levels) Lod(Vector3 position, SpaceObject spaceObject = null)
	{
		// Components are added while the object is inactive, so Unity runs their Awake only at
		// SetActive, after the limits and listeners are in place.
		GameObject go = Inactive("ship");
		go.transform.position = position;
		var levels = go.AddComponent<Levels>();
		levels.LevelLimits = new float[] { 1000f };
		var lod = go.AddComponent<LODScript>();
		lod.Listeners = new LODListener[] { levels };
		go.SetActive(true);
		if (spaceObject != null)
		{
			spaceObject.SetModel(go);
		}
		return (lod, levels);
	}

	[Fact]
	public void LodScriptMeasuresAtOnceThenOnItsClockOnlyOnATenthChange()
	{
		var (lod, levels) = Lod(new Vector3(0, 0, 100));
		Host.Frame(0.1f);
		Host.Frame(0.1f);
		// The first measure happens at once: 100 units gives 100² = 10000.
		Assert.Equal(10000f, levels.SqrDistance, 1);

		lod.transform.position = new Vector3(0, 0, 104);
		// A 4-unit move is under a tenth of 100, so after 4.5 s the distance is unchanged; the
		// 20-unit move below is more than a tenth and is picked up within 2.1 s.
		Run(4.5f);
		Assert.Equal(10000f, levels.SqrDistance, 1);

		lod.transform.position = new Vector3(0, 0, 120);
		Run(2.1f);
		Assert.Equal(14400f, levels.SqrDistance, 1);

		var far = new GameObject("other camera");
		// With the active camera now at z 400, the distance is 400 - 120 = 280.
		far.transform.position = new Vector3(0, 0, 400);
		LODScript.SetActiveCamera(far.AddComponent<Camera>());
		Run(2.1f);
		Assert.Equal(280f * 280f, levels.SqrDistance, 1);
	}

	[Fact]
	public void MyObjectAndADisabledLodSystemArePinnedAtTheNearestLevel()
	{
		// At 5000 units the object would be far, but IsMe pins it to squared distance 1 and level
		// 0.
		var (_, mine) = Lod(new Vector3(0, 0, 5000), new SpaceObject { IsMe = true });
		Run(0.2f);
		Assert.Equal(1f, mine.SqrDistance);
		Assert.Equal(0, mine.Level);

		LODScript.LodSystemEnabled = false;
		try
		{
			var (_, other) = Lod(new Vector3(0, 0, 5000));
			Run(0.2f);
			Assert.Equal(1f, other.SqrDistance);
		}
		finally
		{
			LODScript.LodSystemEnabled = true;
		}
	}

	[Fact]
	public void TheLimitThatTheEditorsResetGivesIsKeptByAwake()
	{
		GameObject go = Inactive("ship");
		go.transform.position = new Vector3(0, 0, 3000);
		var levels = go.AddComponent<Levels>();
		// The limits come only from EditorReset, since none are set here; the level read after 0.2
		// s shows that Awake keeps them.
		EditorReset(levels);
		go.AddComponent<LODScript>().Listeners = new LODListener[] { levels };
		levels.SqrDistance = 1f;
		go.SetActive(true);
		Run(0.2f);
		Assert.Equal(1, levels.Level);
	}

	[Fact]
	public void LodScriptPassesAChangedScaleToItsListeners()
	{
		// The scale of 2 comes from the SpaceObject, and with it 1500 units, past the plain 1000
		// limit, stays at level 0.
		var (_, levels) = Lod(new Vector3(0, 0, 1500), new SpaceObject { Scale = 2f });
		Run(0.2f);
		Assert.Equal(0, levels.Level);
	}

	[Fact]
	public void LevelComesFromTheLimitsTheLargestLossyScaleAndViewDistance()
	{
		GameObject parent = Inactive("parent");
		// The lossy scale is 2 by 3 by 1; its largest axis, 3, times the 1000 limit puts the first
		// boundary at 3000, so 2999 gives level 0 and 3001 gives level 1.
		parent.transform.localScale = new Vector3(2, 1, 1);
		GameObject go = Inactive("child", parent);
		go.SetActive(true);
		go.transform.localScale = new Vector3(1, 3, 1);
		var levels = go.AddComponent<Levels>();
		levels.LevelLimits = new float[] { 1000f, 0f };
		parent.SetActive(true);

		levels.SqrDistance = 2999f * 2999f;
		Assert.Equal(0, levels.Level);
		levels.SqrDistance = 3001f * 3001f;
		Assert.Equal(1, levels.Level);
		levels.SqrDistance = 6001f * 6001f;
		Assert.Equal(2, levels.Level);

		// A listener scale of 2 moves the first boundary to 6000, so 5999 gives level 0 again.
		levels.Scale = 2f;
		levels.SqrDistance = 5999f * 5999f;
		Assert.Equal(0, levels.Level);

		LODListener.ViewDistance = 0f;
		levels.SqrDistance = 3001f * 3001f;
		Assert.Equal(1, levels.Level);
		Assert.Equal(6, levels.Changes);
	}
}
