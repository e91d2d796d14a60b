/// <summary>
/// A locker: an item list found by card guid, adding nothing.
/// </summary>
public class Locker : ItemList
{
}
