public class GUICard : Card
{
	public string Name = string.Empty;
}
