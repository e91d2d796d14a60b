using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat history that the chat window reads.
/// </summary>
public class ChatStorage
{
	public readonly List<string> History = new List<string>();

	private void Add(string line)
	{
		this.History.Add(line);
		Debug.Log("Chat: " + line);
	}

	public void SystemSays(string text)
	{
		this.Add("[System] " + text);
	}
}
