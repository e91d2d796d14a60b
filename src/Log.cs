/*
 * Three logging calls, each passing the message unchanged to Unity's Debug.Log.
 */
using UnityEngine;

public static class Log
{
	public static void DebugInfo(string message)
	{
		Debug.Log(message);
	}

	public static void Add(string message)
	{
		Debug.Log(message);
	}

	public static void Info(string message)
	{
		Debug.Log(message);
	}
}
