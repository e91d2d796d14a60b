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
}
