using System.Collections.Generic;

/// <summary>
/// An on-screen notice: a looted resource and its bonuses by type (null when it has none).
/// </summary>
public class LootResourceNotification
{
	public readonly ItemCountable Item;
	public readonly Dictionary<LootBonusType, float> Bonuses;

	public LootResourceNotification(ItemCountable item, Dictionary<LootBonusType, float> bonuses)
	{
		this.Item = item;
		this.Bonuses = bonuses;
	}
}

public enum LootBonusType : ushort
{
	Skill,
	Guild,
	Event
}
