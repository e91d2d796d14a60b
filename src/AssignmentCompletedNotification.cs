/// <summary>
/// An on-screen notice: a mission of the player completed.
/// </summary>
public class AssignmentCompletedNotification
{
	public readonly Mission Mission;

	public AssignmentCompletedNotification(Mission mission)
	{
		this.Mission = mission;
	}
}
