/// <summary>
/// The stats of a player subscribed to in space.
/// </summary>
public class SpaceSubscribeInfo
{
	public readonly uint ServerID;

	public SpaceSubscribeInfo(uint serverId)
	{
		this.ServerID = serverId;
	}
}
