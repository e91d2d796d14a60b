/// <summary>
/// An on-screen notice: a text shown as it is given.
/// </summary>
public class PlainNotification
{
	public readonly string Text;
	public readonly NotificationCategory Category;

	public PlainNotification(string text, NotificationCategory category)
	{
		this.Text = text;
		this.Category = category;
	}
}

public enum NotificationCategory
{
	Negative,
	Important
}
