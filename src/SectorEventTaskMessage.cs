using System.Collections.Generic;
using Zenlevel.Core.Mvc.Messaging;

/// <summary>
/// The tasks of a sector event, sent on the bus as Message.SectorEventTasks.
/// </summary>
public class SectorEventTaskMessage : IMessage
{
	public readonly uint EventGuid;
	public readonly List<SectorEventTask> Tasks;

	public SectorEventTaskMessage(uint eventGuid, List<SectorEventTask> tasks)
	{
		this.EventGuid = eventGuid;
		this.Tasks = tasks;
	}

	public Message Id
	{
		get { return Message.SectorEventTasks; }
	}
}
