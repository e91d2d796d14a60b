/// <summary>
/// A byte-sized enum of factions; Neutral is zero, the default value.
/// </summary>
public enum Faction : byte
{
	Neutral = 0,
	Colonial = 1,
	Cylon = 2
}
