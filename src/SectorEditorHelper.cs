public static class SectorEditorHelper
{
	/// <summary>
	/// The client has no sector editor level.
	/// </summary>
	public static bool IsEditorLevel()
	{
		return false;
	}
}
