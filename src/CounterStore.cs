/// <summary>
/// Counter card guids.
/// </summary>
public enum CounterStore : uint
{
	None = 0
}
