/// <summary>
/// Static game data for one guid and view, filled by the Catalogue; IsLoaded is set once it is.
/// </summary>
public class Card
{
	public uint CardGUID;
	public readonly Flag IsLoaded = new Flag();
}
