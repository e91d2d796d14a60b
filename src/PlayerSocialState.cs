/// <summary>
/// A player's byte-sized social state: available or do not disturb.
/// </summary>
public enum PlayerSocialState : byte
{
	Available,
	DoNotDisturb
}
