public class MissionList : SmartList<Mission>
{
	/// <summary>
	/// The mission with that server id, or null.
	/// </summary>
	public Mission GetByID(ushort id)
	{
		return this.items.Find(m => m.ServerID == id);
	}
}
