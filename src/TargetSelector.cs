/// <summary>
/// Stores a requested target as the selection provider's main target.
/// </summary>
public static class TargetSelector
{
	public static void SelectTargetRequest(SpaceObject target, bool additive)
	{
		((TargetSelectionDataProvider)FacadeFactory.GetInstance().FetchDataProvider("TargetSelectionProvider")).SetMainTarget(target);
	}
}
