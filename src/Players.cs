/*
 * Keeps one Player per id, created on first request, so every caller shares that object until
 * _Clear.
 */
using System.Collections.Generic;

/// <summary>
/// The one Player object for each server id.
/// </summary>
public class Players
{
	private readonly Dictionary<uint, Player> players = new Dictionary<uint, Player>();

	public Player GetPlayer(uint id)
	{
		Player player;
		if (!this.players.TryGetValue(id, out player))
		{
			player = new Player(id);
			this.players[id] = player;
		}
		return player;
	}

	public List<Player> GetPlayers(uint[] ids)
	{
		return new List<uint>(ids).ConvertAll(this.GetPlayer);
	}

	public void _Clear()
	{
		// Afterwards GetPlayer builds new objects; Players held from before are no longer the
		// registered ones.
		this.players.Clear();
	}
}
