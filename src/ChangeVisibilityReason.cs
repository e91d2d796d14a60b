/// <summary>
/// A byte-sized enum whose only member is Anchor.
/// </summary>
public enum ChangeVisibilityReason : byte
{
	Anchor
}
