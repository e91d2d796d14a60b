/// <summary>
/// A card that adds a name, empty until set.
/// </summary>
public class TitleCard : Card
{
	public string Name = string.Empty;
}
