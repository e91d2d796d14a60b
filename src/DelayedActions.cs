using System;
using System.Collections.Generic;

/// <summary>
/// Actions run on a later frame, again each frame until they return true.
/// </summary>
public class DelayedActions
{
	private readonly List<Func<bool>> actions = new List<Func<bool>>();

	public void Add(Func<bool> action)
	{
		this.actions.Add(action);
	}

	/// <summary>
	/// Runs the waiting actions and drops those that return true. The start calls it each frame; a
	/// caller calls it to run them at once.
	/// </summary>
	public void Awake()
	{
		foreach (Func<bool> action in this.actions.ToArray())
		{
			if (action())
			{
				this.actions.Remove(action);
			}
		}
	}
}
