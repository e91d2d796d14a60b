/// <summary>
/// A byte-sized enum whose only member is None.
/// </summary>
public enum AssistMedal : byte
{
	None
}
