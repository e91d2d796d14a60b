/// <summary>
/// Holds the player's selected target.
/// </summary>
public class TargetSelectionDataProvider
{
	private SpaceObject mainTarget;

	public SpaceObject GetMainTarget()
	{
		return this.mainTarget;
	}

	public void SetMainTarget(SpaceObject target)
	{
		this.mainTarget = target;
	}
}
