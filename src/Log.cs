using UnityEngine;

public static class Log
{
	public static void DebugInfo(string message)
	{
		Debug.Log(message);
	}
}
