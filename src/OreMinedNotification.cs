/// <summary>
/// An on-screen notice: ore mined into the hold.
/// </summary>
public class OreMinedNotification
{
	public readonly ItemCountable Item;

	public OreMinedNotification(ItemCountable item)
	{
		this.Item = item;
	}
}
