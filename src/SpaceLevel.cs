/*
 * Unity component for the loaded space level, reached through a static; it holds the player ships
 * and an object registry.
 */
using UnityEngine;

/// <summary>
/// The loaded space level; GetLevel is null while none is.
/// </summary>
public class SpaceLevel : MonoBehaviour
{
	private static SpaceLevel level;

	public bool IsTournament;
	public bool IsStory;
	public GUICard Card;
	public PlayerShip PlayerShip;
	public PlayerShip ActualPlayerShip;
	private readonly ObjectRegistry objectRegistry = new ObjectRegistry();

	public static SpaceLevel GetLevel()
	{
		return level;
	}

	private void Awake()
	{
		level = this;
		// Set first, so commands that check GetLevel during this run see this level.
		IngameLevelStartedCommand.LevelStarted();
	}

	protected void OnDestroy()
	{
		// An older level destroyed later leaves a newer one registered.
		if (level == this)
		{
			level = null;
		}
	}

	public PlayerShip GetPlayerShip()
	{
		return this.PlayerShip;
	}

	public PlayerShip GetActualPlayerShip()
	{
		return this.ActualPlayerShip;
	}

	public ObjectRegistry GetObjectRegistry()
	{
		return this.objectRegistry;
	}
}
