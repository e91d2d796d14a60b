/*
 * Exposes the level limits as an inspector field and copies them into levelLimits before
 * LODListener.Awake computes the squared thresholds.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class MultiLODListener : LODListener
{
	public float[] LevelLimits;

	protected override void Awake()
	{
		this.levelLimits = this.LevelLimits;
		base.Awake();
	}

	protected virtual void Reset()
	{
		this.LevelLimits = new float[1];
	}
}
