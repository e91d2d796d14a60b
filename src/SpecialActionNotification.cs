/// <summary>
/// An on-screen notice: a special action that came with loot.
/// </summary>
public class SpecialActionNotification
{
	public readonly SpecialAction Action;

	public SpecialActionNotification(SpecialAction action)
	{
		this.Action = action;
	}
}

public enum SpecialAction : ushort
{
	MeritsGained,
	TechnologyFound
}
