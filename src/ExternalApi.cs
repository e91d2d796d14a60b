using UnityEngine;

/// <summary>
/// Calls into the web page that hosts the game.
/// </summary>
public static class ExternalApi
{
	public static void EvalJs(string script)
	{
		Application.ExternalEval(script);
	}
}
