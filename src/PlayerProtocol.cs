/// <summary>
/// Sends player requests on ProtocolID.Player: each request writes its ushort Request code, then a
/// ship id or a card guid, and is then sent. Incoming messages of any type are only logged as
/// errors.
/// </summary>
public class PlayerProtocol : BgoProtocol
{
	public enum Request : ushort
	{
		SelectShip = 1,
		AddShip = 2,
		UpgradeShip = 3
	}

	public PlayerProtocol()
		: base(ProtocolID.Player)
	{
	}

	public static PlayerProtocol GetProtocol()
	{
		// Null if no PlayerProtocol is registered under that id, because the as-cast gives null.
		return Game.ProtocolManager.GetProtocol(ProtocolID.Player) as PlayerProtocol;
	}

	public void SelectShip(ushort shipId)
	{
		BgoProtocolWriter writer = NewMessage();
		writer.Write((ushort)Request.SelectShip);
		writer.Write(shipId);
		SendMessage(writer);
	}

	public void AddShip(uint cardGuid)
	{
		BgoProtocolWriter writer = NewMessage();
		writer.Write((ushort)Request.AddShip);
		writer.Write(cardGuid);
		SendMessage(writer);
	}

	public void UpgradeShip(ushort shipId)
	{
		BgoProtocolWriter writer = NewMessage();
		writer.Write((ushort)Request.UpgradeShip);
		writer.Write(shipId);
		SendMessage(writer);
	}

	public override void ParseMessage(ushort msgType, BgoProtocolReader br)
	{
		DebugUtility.LogError("Unknown MessageType in Player protocol: " + msgType);
	}
}
