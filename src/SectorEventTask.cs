/// <summary>
/// One task of a sector event and how far it has come.
/// </summary>
public class SectorEventTask
{
	public readonly byte Type;
	public readonly uint Progress;
	public readonly uint Goal;

	public SectorEventTask(byte type, uint progress, uint goal)
	{
		this.Type = type;
		this.Progress = progress;
		this.Goal = goal;
	}
}
