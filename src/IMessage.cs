namespace Zenlevel.Core.Mvc.Messaging
{
	/// <summary>
	/// A message that carries its own id: the bus hands it to the handlers of that id.
	/// </summary>
	public interface IMessage
	{
		Message Id { get; }
	}
}
