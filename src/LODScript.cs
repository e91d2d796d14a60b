/*
 * Feeds camera distance to its LODListeners on a timer rather than every frame. Start schedules
 * UpdateDistances every two seconds after a random offset, runs it once immediately, and disables
 * the component; invoked calls keep running regardless. UpdateDistances forwards SpaceObject.Scale
 * changes and the squared distance to a shared camera transform, but only when that distance moves
 * by more than 10% linearly. The player's own object, or any object while the LOD system is off,
 * is pinned at squared distance 1.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class LODScript : ModelScript
{

	private const float UPDATE_INTERVAL = 2.0f;

	public LODListener[] Listeners;

	private Transform _transform;

	private float lastSqrDistance;

	private float lastScale = 1.0f;

	/// <summary>
	/// Shared by every instance; set from Camera.main in the first Awake and replaceable through
	/// SetActiveCamera.
	/// </summary>
	private static Transform activeCameraTransform;

	private static bool _lodSystemEnabled = true;
	public static bool LodSystemEnabled
	{
		get { return _lodSystemEnabled; }
		set { _lodSystemEnabled = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		if (activeCameraTransform == null)
		{
			activeCameraTransform = Camera.main.transform;
		}

		this._transform = this.transform;
	}

	private void Start()
	{
		// The random offset of 0 to 2 seconds spreads instances out so they don't all update on
		// the same frame.
		float offset = Random.Range(0f, UPDATE_INTERVAL);
		this.InvokeRepeating("UpdateDistances", UPDATE_INTERVAL+offset, UPDATE_INTERVAL);
		this.Invoke("UpdateDistances", 0f);
		this.enabled = false;
	}
    
	public void UpdateDistances()
	{
		if ((this.SpaceObject != null && this.SpaceObject.IsMe) || !LodSystemEnabled)
		{
			// Resends only when not already at 1, which keeps the nearest level.
			if (Math.Abs(lastSqrDistance - 1) > 0.001f)
			{
				SetSqrDistance(1);
			}
			return;
		}

		if (this.SpaceObject != null)
		{
			if (Mathf.Abs(this.SpaceObject.Scale - lastScale) > Mathf.Epsilon)
			{
				foreach (LODListener listener in Listeners)
				{
					if (listener != null)
					{
						listener.Scale = this.SpaceObject.Scale;
					}
				}
				lastScale = this.SpaceObject.Scale;
			}
		}

		float sqrDistance = (activeCameraTransform.position - this._transform.position).sqrMagnitude;

		// lastSqrDistance starts at 0, so with a nonzero distance the first ratio is infinite and
		// always passes the check below.
		var sqrdistScale = sqrDistance / this.lastSqrDistance;
		// The squared bounds are 1.21 and 0.81. Moving from 100 to 111 units gives a ratio of
		// 1.2321, which exceeds 1.21 and triggers an update.
		if ((sqrdistScale > 1.1f * 1.1f) || (sqrdistScale < 0.9f * 0.9f))
		{			
			SetSqrDistance(sqrDistance);
		}
	}

	private void SetSqrDistance(float sqrDistance)
	{
		foreach (LODListener listener in this.Listeners)
		{
			if (listener != null)
			{
				listener.SqrDistance = sqrDistance;
			}
		}

		this.lastSqrDistance = sqrDistance;
	}

	/// <summary>
	/// Collects the LODListeners on this object and its children.
	/// </summary>
	void Reset()
	{
		LODListener[] components = gameObject.GetComponentsInChildren<LODListener>();
		Listeners = components;
	}

	public static void SetActiveCamera(Camera camera)
	{
		activeCameraTransform = camera.transform;
	}
}
