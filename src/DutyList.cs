public class DutyList : SmartList<Duty>
{
	public Duty Selected;

	/// <summary>
	/// The duty with that server id, or null.
	/// </summary>
	public Duty GetByID(ushort id)
	{
		return this.items.Find(d => d.ServerID == id);
	}
}
