/*
 * A guild's player list plus a GuildRole, replaced whole by _SetGuildRole.
 */
using System.Collections.Generic;

public class Guild
{
	public readonly List<Player> Players = new List<Player>();
	public GuildRole Role;

	public void _SetGuildRole(GuildRole role)
	{
		this.Role = role;
	}
}

public enum GuildRole : byte
{
	None,
	Member,
	Officer,
	Leader
}
