using UnityEngine;

public enum Activity
{
	GameclientRequestsLogin,
	LoginFailed,
	LoginSuccessful,
	LoginQueue
}

/// <summary>
/// Reports the player's steps through the login funnel (to the log).
/// </summary>
public class Funnel
{
	public void ReportActivity(Activity activity)
	{
		Debug.Log("Funnel: " + activity);
	}
}
