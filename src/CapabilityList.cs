/// <summary>
/// A SmartList of capabilities, each identified by the guid of its card.
/// </summary>
public class CapabilityList : SmartList<Capability>
{
}

public class Capability
{
	public uint CardGUID;
}
