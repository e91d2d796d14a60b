using UnityEngine;

/// <summary>
/// Texts the server sends for the debug console; each shows as a log line.
/// </summary>
public static class DebugMessage
{
	public static void Add(string text)
	{
		Debug.Log("DebugMessage: " + text);
	}
}
