/// <summary>
/// Stats of the player's ship by server id; FTLCost starts at 1.
/// </summary>
public class MyShipStats
{
	public readonly uint ServerID;
	public float FTLCost = 1f;

	public MyShipStats(uint serverId)
	{
		this.ServerID = serverId;
	}
}
