public class GameProtocol : BgoProtocol
{
	public enum Request : ushort
	{
		CastImmutableSlotAbility = 1
	}

	public GameProtocol()
		: base(ProtocolID.Game)
	{
	}

	public static GameProtocol GetProtocol()
	{
		return Game.ProtocolManager.GetProtocol(ProtocolID.Game) as GameProtocol;
	}

	/// <summary>
	/// Slot id, then the target count as a ushort and each target's object id.
	/// </summary>
	public void CastImmutableSlotAbility(ushort slotId, uint[] targetIds)
	{
		BgoProtocolWriter writer = NewMessage();
		writer.Write((ushort)Request.CastImmutableSlotAbility);
		writer.Write(slotId);
		writer.Write((ushort)targetIds.Length);
		foreach (uint id in targetIds)
		{
			writer.Write(id);
		}
		SendMessage(writer);
	}

	public override void ParseMessage(ushort msgType, BgoProtocolReader br)
	{
		DebugUtility.LogError("Unknown MessageType in Game protocol: " + msgType);
	}
}
