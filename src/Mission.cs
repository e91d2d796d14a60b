/// <summary>
/// A mission: its server id, its in-progress or completed status and its loaded flag.
/// </summary>
public class Mission
{
	public ushort ServerID;
	public State Status;
	public readonly Flag IsLoaded = new Flag();

	public enum State
	{
		InProgress,
		Completed
	}
}
