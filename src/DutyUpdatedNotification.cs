/// <summary>
/// An on-screen notice: a duty of the player updated.
/// </summary>
public class DutyUpdatedNotification
{
	public readonly Duty Duty;

	public DutyUpdatedNotification(Duty duty)
	{
		this.Duty = duty;
	}
}
