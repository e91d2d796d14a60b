/*
 * Converts a squared camera distance into a discrete Level. Subclasses set levelLimits before
 * Awake. Awake squares those limits and scales them by the object's largest initial lossy-scale
 * axis and by Scale to produce sqrDistances. OnDistanceChanged picks the first threshold the
 * distance falls under, after multiplying by ViewDistance. Setting SqrDistance or Scale triggers a
 * recompute, and a Level change calls OnLevelChanged.
 */
using UnityEngine;

public class LODListener : ModelScript
{
	/// <summary>
	/// Shared by every listener. It multiplies squared thresholds and is floored at 0.25, so a
	/// value of 4 doubles the linear switching distance.
	/// </summary>
	public static float ViewDistance
	{
		get;
		set;
	}

	protected float[] levelLimits;

	private float[] sqrDistances;

	/// <summary>
	/// int.MaxValue means no level has been chosen yet, so the first computed level always differs
	/// and fires OnLevelChanged.
	/// </summary>
	private int level = int.MaxValue;

	public float SqrDistance
	{
		get { return this.sqrDistance; }
		set
		{
			if (value != this.sqrDistance)
			{
				this.sqrDistance = value;
				this.OnDistanceChanged();
			}
		}
	}

	/// <summary>
	/// Infinite until the first distance arrives, which keeps the first comparison from matching
	/// any threshold.
	/// </summary>
	private float sqrDistance = float.PositiveInfinity;

	private float rootScale = 1.0f;
	public float Scale
	{
		set
		{
			if (value != this.rootScale)
			{
				this.rootScale = value;
				this.OnScaleChanged();
			}
		}
	}

	public int Level
	{
		get { return this.level; }
		private set
		{
			if (value != this.level)
			{
				this.level = value;
				this.OnLevelChanged();
			}
		}
	}

	private float initialLossyScale = 1.0f;

	protected override void Awake()
	{
		Vector3 lossyScale = this.transform.lossyScale;
		this.initialLossyScale = Mathf.Max(lossyScale.x, lossyScale.y);
		this.initialLossyScale = Mathf.Max(this.initialLossyScale, lossyScale.z);

		this.CalculateSqrDistances();

		base.Awake();
	}

	protected virtual void OnDistanceChanged()
	{
		if (this.sqrDistances == null)
		{
			Debug.Log("Null on " + this);
			return;
		}

		// Default when no threshold matches: one past the last level, so Body and MultiBody show
		// nothing.
		var newLevel = this.sqrDistances.Length;
		for (var i = 0; i < this.sqrDistances.Length; i++)
		{
			if (this.sqrDistance < this.sqrDistances[i] * Mathf.Max(0.25f, ViewDistance))
			{
				newLevel = i;
				break;
			}
		}

		this.Level = newLevel;
	}

	protected virtual void OnScaleChanged()
	{
		this.CalculateSqrDistances();
		this.OnDistanceChanged();
	}

	private void CalculateSqrDistances()
	{
		this.sqrDistances = new float[this.levelLimits.Length];
		for (var i = 0; i < this.sqrDistances.Length; i++)
		{
			var l = this.levelLimits[i];
			// A zero limit falls back to 2000 units.
			if (l == 0f)
			{
				l = 2000.0f;
			}

			// Example: a limit of 1000 with lossy scale 2 and Scale 1 gives 1000*1000*4 =
			// 4,000,000, which is a switch at 2000 units.
			this.sqrDistances[i] = l * l * this.initialLossyScale * this.initialLossyScale * this.rootScale * this.rootScale;
		}
	}

	protected virtual void OnLevelChanged()
	{
	}
}
