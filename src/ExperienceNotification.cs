/// <summary>
/// An on-screen notice: experience gained in a prestige class.
/// </summary>
public class ExperienceNotification
{
	public readonly byte PrestigeClass;
	public readonly int Amount;

	public ExperienceNotification(byte prestigeClass, int amount)
	{
		this.PrestigeClass = prestigeClass;
		this.Amount = amount;
	}
}
