/// <summary>
/// Byte ids of the server protocols, written into every frame after its length.
/// </summary>
public enum ProtocolID : byte
{
	Login = 0,
	Player = 1,
	Game = 2,
	Subscribe = 3,
	Community = 4,
	Notification = 5
}
