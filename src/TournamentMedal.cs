/// <summary>
/// Byte-sized medal kind; None, value zero, is its only member.
/// </summary>
public enum TournamentMedal : byte
{
	None
}
