using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Game-wide data: the reward for recruiting a friend, and the special rewards by the number of
/// recruits, given in the card data by the reward cards' guids.
/// </summary>
public class GlobalCard : Card
{
	public uint FriendBonusGUID;
	public Dictionary<int, uint> SpecialFriendBonusGUIDs = new Dictionary<int, uint>();

	public RewardCard FriendBonus
	{
		get { return (RewardCard)Game.Catalogue.FetchCard(this.FriendBonusGUID, CardView.Reward); }
	}

	public Dictionary<int, RewardCard> SpecialFriendBonus
	{
		get { return this.SpecialFriendBonusGUIDs.ToDictionary(p => p.Key, p => (RewardCard)Game.Catalogue.FetchCard(p.Value, CardView.Reward)); }
	}
}
