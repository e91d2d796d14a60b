/// <summary>
/// Sends party, recruit and chat-session requests on the community protocol. Each request is its
/// ushort type followed by its fields: a uint player id for the party requests, a length-prefixed
/// string for the chat-session ones, and nothing for leaving the party or the recruit bonus level.
/// Incoming messages are not parsed; each one is logged as an error with its type.
/// </summary>
public class CommunityProtocol : BgoProtocol
{
	public enum Request : ushort
	{
		InviteToParty = 1,
		DismissFromParty = 2,
		LeaveParty = 3,
		AppointLeader = 4,
		ChatIsConnected = 5,
		ChatAuthenticationFail = 6,
		RecruitBonusLevel = 7
	}

	public CommunityProtocol()
		: base(ProtocolID.Community)
	{
	}

	/// <summary>
	/// The as-cast gives null if whatever is registered under Community is not a CommunityProtocol.
	/// </summary>
	public static CommunityProtocol GetProtocol()
	{
		return Game.ProtocolManager.GetProtocol(ProtocolID.Community) as CommunityProtocol;
	}

	public void RequestInviteToParty(uint playerId)
	{
		SendRequest((ushort)Request.InviteToParty, playerId);
	}

	public void RequestDismissFromParty(uint playerId)
	{
		SendRequest((ushort)Request.DismissFromParty, playerId);
	}

	public void RequestLeaveParty()
	{
		SendRequest((ushort)Request.LeaveParty);
	}

	public void PartyAppointLeader(uint playerId)
	{
		SendRequest((ushort)Request.AppointLeader, playerId);
	}

	public void RequestRecruitBonusLevel()
	{
		SendRequest((ushort)Request.RecruitBonusLevel);
	}

	public void SendChatIsConnected(string chatSessionId)
	{
		this.SendChatSession(Request.ChatIsConnected, chatSessionId);
	}

	public void SendChatAuthenticationFail(string chatSessionId)
	{
		this.SendChatSession(Request.ChatAuthenticationFail, chatSessionId);
	}

	/// <summary>
	/// BinaryWriter writes the string with a 7-bit encoded length prefix and then its UTF-8 bytes.
	/// SendRequest writes only uints, so it can't carry this field.
	/// </summary>
	private void SendChatSession(Request request, string chatSessionId)
	{
		BgoProtocolWriter writer = NewMessage();
		writer.Write((ushort)request);
		writer.Write(chatSessionId);
		SendMessage(writer);
	}

	public override void ParseMessage(ushort msgType, BgoProtocolReader br)
	{
		DebugUtility.LogError("Unknown MessageType in Community protocol: " + msgType);
	}
}
