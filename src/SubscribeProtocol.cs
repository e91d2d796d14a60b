/// <summary>
/// Sends Subscribe requests for a player: each method passes its Request code, the player id and,
/// for info requests, the info-type value to the base SendRequest. No incoming message is handled;
/// each one is logged as an error.
/// </summary>
public class SubscribeProtocol : BgoProtocol
{
	public enum Request : ushort
	{
		RequestInfo = 1,
		SubscribeInfo = 2,
		UnsubscribeInfo = 3,
		SubscribeStats = 4,
		UnsubscribeStats = 5
	}

	public SubscribeProtocol()
		: base(ProtocolID.Subscribe)
	{
	}

	public static SubscribeProtocol GetProtocol()
	{
		// The as-cast gives null when the protocol registered under that id is another type.
		return Game.ProtocolManager.GetProtocol(ProtocolID.Subscribe) as SubscribeProtocol;
	}

	public void RequestInfo(uint playerId, uint infoTypes)
	{
		SendRequest((ushort)Request.RequestInfo, playerId, infoTypes);
	}

	public void SubscribeInfo(uint playerId, uint infoTypes)
	{
		SendRequest((ushort)Request.SubscribeInfo, playerId, infoTypes);
	}

	public void UnsubscribeInfo(uint playerId, uint infoTypes)
	{
		SendRequest((ushort)Request.UnsubscribeInfo, playerId, infoTypes);
	}

	public void SubscribeStats(uint playerId)
	{
		SendRequest((ushort)Request.SubscribeStats, playerId);
	}

	public void UnsubscribeStats(uint playerId)
	{
		SendRequest((ushort)Request.UnsubscribeStats, playerId);
	}

	public override void ParseMessage(ushort msgType, BgoProtocolReader br)
	{
		DebugUtility.LogError("Unknown MessageType in Subscribe protocol: " + msgType);
	}
}
