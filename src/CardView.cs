/// <summary>
/// The kinds of card; Catalogue maps each one to its card class.
/// </summary>
public enum CardView
{
	GUI,
	Ship,
	Title,
	ShipSystem,
	Reward,
	Global,
	ShipSale,
	MailTemplate
}
