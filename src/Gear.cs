/// <summary>
/// A byte-sized enum; None is its default, zero value.
/// </summary>
public enum Gear : byte
{
	None,
	Regular,
	Boost
}
