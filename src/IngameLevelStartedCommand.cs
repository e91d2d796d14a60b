using System;
using System.Collections.Generic;

/// <summary>
/// An action to run once the player is in game (a space level is loaded): at once if he is, else
/// when the next level starts. Sent on the bus as Message.ExecuteWhenIngame.
/// </summary>
public class IngameLevelStartedCommand
{
	private static readonly List<IngameLevelStartedCommand> waiting = new List<IngameLevelStartedCommand>();

	private readonly Action action;

	public IngameLevelStartedCommand(Action action)
	{
		this.action = action;
	}

	/// <summary>
	/// The handler of Message.ExecuteWhenIngame.
	/// </summary>
	public static void ExecuteWhenIngame(object command)
	{
		waiting.Add((IngameLevelStartedCommand)command);
		if (SpaceLevel.GetLevel() != null)
		{
			LevelStarted();
		}
	}

	/// <summary>
	/// Runs the waiting commands; a space level calls it when it starts.
	/// </summary>
	public static void LevelStarted()
	{
		foreach (IngameLevelStartedCommand command in waiting.ToArray())
		{
			waiting.Remove(command);
			command.action();
		}
	}
}
