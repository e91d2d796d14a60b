public enum CardView
{
	GUI,
	Ship,
	Title,
	ShipSystem
}
