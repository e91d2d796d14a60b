/// <summary>
/// A list of mails, each known by its server id.
/// </summary>
public class MailList : SmartList<Mail>
{
}

public class Mail
{
	public uint ServerID;
}
