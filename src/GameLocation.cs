/// <summary>
/// A byte-sized enum; Unknown is its default, zero value.
/// </summary>
public enum GameLocation : byte
{
	Unknown,
	Disconnect,
	Space
}
