/// <summary>
/// Byte-sized flag set whose only defined value, None, is zero.
/// </summary>
[System.Flags]
public enum TournamentIndicator : byte
{
	None = 0
}
