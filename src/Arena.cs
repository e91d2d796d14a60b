/// <summary>
/// An empty class that holds no members.
/// </summary>
public class Arena
{
}
