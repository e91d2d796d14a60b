/// <summary>
/// A byte-sized enum: Web is 0 and Standalone is 1.
/// </summary>
public enum ConnectType : byte
{
	Web = 0,
	Standalone = 1
}
