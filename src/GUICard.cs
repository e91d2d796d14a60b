/// <summary>
/// A card's GUI data: a name that is empty by default, and an icon frame index.
/// </summary>
public class GUICard : Card
{
	public string Name = string.Empty;
	public ushort FrameIndex;
}
