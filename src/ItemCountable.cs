public class ItemCountable
{
	public uint Count;
}
