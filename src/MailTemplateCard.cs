public class MailTemplateCard : Card
{
	/// <summary>
	/// The text shown when the inbox is full; a template without one shows nothing.
	/// </summary>
	public string InboxLimitMessage = string.Empty;
}
