/*
 * Keeps one deadline per invited player; AddTimeout sets or resets it, and each Update call drops
 * the lapsed ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Party invites lapse INVITE_TIMEOUT seconds after they are sent.
/// </summary>
public class InviteTimeoutManager
{
	private const float INVITE_TIMEOUT = 30f;

	private readonly Dictionary<Player, float> deadlines = new Dictionary<Player, float>();

	public void AddTimeout(Player player)
	{
		this.deadlines[player] = Time.time + INVITE_TIMEOUT;
	}

	public void DeleteTimeout(Player player)
	{
		this.deadlines.Remove(player);
	}

	public void Update()
	{
		// Iterates a copy because removing from the dictionary while enumerating it throws; an
		// invite sent at 100 s lapses at the first Update at or after 130 s.
		foreach (KeyValuePair<Player, float> invite in new List<KeyValuePair<Player, float>>(this.deadlines))
		{
			if (Time.time >= invite.Value)
			{
				this.deadlines.Remove(invite.Key);
				Debug.Log("Party invite to " + invite.Key.Name + " lapsed");
			}
		}
	}
}
