/// <summary>
/// Byte-sized medal kind for kills; only None is defined here.
/// </summary>
public enum KillerMedal : byte
{
	None
}
