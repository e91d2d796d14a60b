public class Mission
{
	public ushort ServerID;
}
