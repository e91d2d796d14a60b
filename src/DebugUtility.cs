using UnityEngine;

public static class DebugUtility
{
	public static uint Rights;

	/// <summary>
	/// Takes the debug rights the server grants at login.
	/// </summary>
	public static void Create(uint rights)
	{
		Rights = rights;
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
