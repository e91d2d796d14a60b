/// <summary>
/// The chat's channels; ChatProtocol maps each to its server room.
/// </summary>
public class Chat
{
	/// <summary>
	/// A fixed set of channels, each with an id from 0 to 8 and a display name.
	/// </summary>
	public class ChannelName
	{
		public static readonly ChannelName FleetLocal = new ChannelName(0, "Fleet Local");
		public static readonly ChannelName FleetGlobal = new ChannelName(1, "Fleet Global");
		public static readonly ChannelName SystemLocal = new ChannelName(2, "System Local");
		public static readonly ChannelName SystemGlobal = new ChannelName(3, "System Global");
		public static readonly ChannelName OpenLocal = new ChannelName(4, "Open Local");
		public static readonly ChannelName OpenGlobal = new ChannelName(5, "Open Global");
		public static readonly ChannelName Squadron = new ChannelName(6, "Squadron");
		public static readonly ChannelName Wing = new ChannelName(7, "Wing");
		public static readonly ChannelName Officer = new ChannelName(8, "Officer");

		public readonly int Id;
		public readonly string Name;

		public ChannelName(int id, string name)
		{
			this.Id = id;
			this.Name = name;
		}

		/// <summary>
		/// Returning the name means a channel used in string concatenation shows as its display
		/// name.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}
	}
}
