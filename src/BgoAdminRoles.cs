/// <summary>
/// Bit flags, so roles combine: for example, Mod plus Developer gives 5.
/// </summary>
[System.Flags]
public enum BgoAdminRoles : uint
{
	None = 0,
	Mod = 1,
	CommunityManager = 2,
	Developer = 4
}
