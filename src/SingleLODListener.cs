/// <summary>
/// LOD listener with one distance limit: on at level 0 (within the limit), off beyond it.
/// </summary>
public class SingleLODListener : LODListener
{
	public float LevelLimit;

	protected override void Awake()
	{
		this.levelLimits = new float[] { this.LevelLimit };
		base.Awake();
	}

	protected override void OnLevelChanged()
	{
		this.OnSwitched(this.Level == 0);
	}

	protected virtual void OnSwitched(bool value)
	{
		this.enabled = value;
	}
}
