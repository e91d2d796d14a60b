/// <summary>
/// Errors the server reports through the notification protocol.
/// </summary>
public enum NotificationErrorMessageType : uint
{
	Unknown,
	ServiceUnavailable,
	ActionNotAllowed
}
