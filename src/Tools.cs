namespace Gui
{
	public static class Tools
	{
		/// <summary>
		/// The localized message with the localized argument formatted into it; an argument that is
		/// no key comes as it is.
		/// </summary>
		public static string ParseMessage(string message, string argument)
		{
			return BsgoLocalization.Get(message, BsgoLocalization.Get(argument));
		}
	}
}
