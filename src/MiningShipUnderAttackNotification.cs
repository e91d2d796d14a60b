/// <summary>
/// An on-screen notice: a mining ship under attack; IsYour tells whether it is the player's.
/// </summary>
public class MiningShipUnderAttackNotification
{
	public readonly GUICard Card;
	public readonly byte DamageType;
	public readonly bool IsYour;

	public MiningShipUnderAttackNotification(GUICard card, byte damageType, bool isYour)
	{
		this.Card = card;
		this.DamageType = damageType;
		this.IsYour = isYour;
	}
}
