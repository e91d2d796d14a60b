/// <summary>
/// An on-screen notice: a text, or the localized text of a key.
/// </summary>
public class PlainNotification
{
	public readonly string Text;
	public readonly NotificationCategory Category;

	public PlainNotification(string text, NotificationCategory category)
	{
		this.Text = Gui.BsgoLocalization.Get(text);
		this.Category = category;
	}
}

public enum NotificationCategory
{
	Negative,
	Important
}
