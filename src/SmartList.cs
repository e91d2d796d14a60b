using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list the server fills (the _ members) and the client reads.
/// </summary>
public class SmartList<T> : IEnumerable<T>
{
	protected readonly List<T> items = new List<T>();

	public int Count
	{
		get { return this.items.Count; }
	}

	public T this[int index]
	{
		get { return this.items[index]; }
	}

	public void _Add(T item)
	{
		this.items.Add(item);
	}

	public void _Clear()
	{
		this.items.Clear();
	}

	public IEnumerator<T> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
}
