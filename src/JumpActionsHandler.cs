public static class JumpActionsHandler
{
	/// <summary>
	/// Cancels the group jump the player is in.
	/// </summary>
	public static void CancelJumpSequence()
	{
		Game.Me.Party.inGroupJump = false;
	}
}
