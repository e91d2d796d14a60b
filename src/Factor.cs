/// <summary>
/// A class holding only a uint server id.
/// </summary>
public class Factor
{
	public uint ServerID;
}
