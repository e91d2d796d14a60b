/// <summary>
/// The cards every part of the game shares, fetched from the catalogue by their fixed guids.
/// </summary>
public static class StaticCards
{
	public const uint GlobalCardGUID = 700;

	public static GlobalCard GlobalCard
	{
		get { return (GlobalCard)Game.Catalogue.FetchCard(GlobalCardGUID, CardView.Global); }
	}
}
