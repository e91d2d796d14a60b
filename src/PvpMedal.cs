/// <summary>
/// Byte-sized PvP medal kind; only None is defined here.
/// </summary>
public enum PvpMedal : byte
{
	None
}
