/// <summary>
/// An on-screen notice: a server-wide emergency: its text token and a time in seconds.
/// </summary>
public class EmergencyNotification
{
	public readonly string Text;
	public readonly float Time;

	public EmergencyNotification(string text, float time)
	{
		this.Text = text;
		this.Time = time;
	}
}
