using System;
using System.Collections.Generic;

/// <summary>
/// A one-way switch: handlers run when it is set, at once if it already is. A flag that depends on
/// others is set only once they all are.
/// </summary>
public class Flag
{
	private bool requested;
	private bool isSet;
	private readonly List<Flag> dependencies = new List<Flag>();
	private readonly List<Flag> dependents = new List<Flag>();
	private readonly List<Action> handlers = new List<Action>();

	public bool IsSet
	{
		get { return this.isSet; }
	}

	public static implicit operator bool(Flag flag)
	{
		return flag != null && flag.isSet;
	}

	public void Set()
	{
		this.requested = true;
		this.Check();
	}

	public void Depend(params Flag[] flags)
	{
		foreach (Flag flag in flags)
		{
			this.dependencies.Add(flag);
			flag.dependents.Add(this);
			// A flag already set waits again for a dependency that is not.
			this.isSet = this.isSet && flag.isSet;
		}
	}

	/// <summary>
	/// Depends on the GUI cards of the items.
	/// </summary>
	public void Depend(IEnumerable<ShipItem> items)
	{
		foreach (ShipItem item in items)
		{
			this.Depend(item.ItemGUICard.IsLoaded);
		}
	}

	public void AddHandler(Action handler)
	{
		if (this.isSet)
		{
			handler();
		}
		else
		{
			this.handlers.Add(handler);
		}
	}

	private void Check()
	{
		if (this.isSet || !this.requested || this.dependencies.Exists(d => !d.isSet))
		{
			return;
		}

		this.isSet = true;
		List<Action> toRun = new List<Action>(this.handlers);
		this.handlers.Clear();
		foreach (Action handler in toRun)
		{
			handler();
		}
		foreach (Flag dependent in this.dependents)
		{
			dependent.Check();
		}
	}
}
