/*
 * Tracks friends by Player and ignored players by name, along with recruits and a required recruit
 * level. Nothing checks for duplicates, so adding a player twice stores them twice.
 */
using System.Collections.Generic;

public class Friends
{
	private readonly List<Player> friends = new List<Player>();

	public readonly List<Player> Recruits = new List<Player>();
	public int RequiredRecruitLevel;

	public bool IsFriend(Player player)
	{
		return this.friends.Contains(player);
	}

	public void _AddFriend(Player player)
	{
		this.friends.Add(player);
	}

	private readonly List<string> ignored = new List<string>();

	public bool IsIgnored(string name)
	{
		return this.ignored.Contains(name);
	}

	public void _AddIgnored(string name)
	{
		this.ignored.Add(name);
	}
}
