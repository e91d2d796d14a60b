/*
 * A single shared message bus. Handlers are kept per Message in the order they were registered,
 * and SendMessage calls each of them with the data. A message with no handlers does nothing. An
 * IMessage is sent under its Id, with itself as the data. Data providers are stored by name:
 * registering a name again replaces its provider, and fetching an unknown name gives null.
 */
using System;
using System.Collections.Generic;
using Zenlevel.Core.Mvc.Messaging;

/// <summary>
/// The message bus: SendMessage hands a message and its data to every handler registered for it;
/// data providers are fetched by name.
/// </summary>
public class FacadeFactory
{
	private static readonly FacadeFactory instance = new FacadeFactory();

	private readonly Dictionary<Message, List<Action<object>>> handlers = new Dictionary<Message, List<Action<object>>>();
	private readonly Dictionary<string, object> dataProviders = new Dictionary<string, object>();

	public static FacadeFactory GetInstance()
	{
		return instance;
	}

	public void AddMessageHandler(Message message, Action<object> handler)
	{
		if (!this.handlers.ContainsKey(message))
		{
			this.handlers[message] = new List<Action<object>>();
		}
		this.handlers[message].Add(handler);
	}

	public void SendMessage(Message message, object data = null)
	{
		List<Action<object>> registered;
		if (this.handlers.TryGetValue(message, out registered))
		{
			// Iterating a copy keeps the loop valid if a handler registers more handlers; handlers
			// added this way run from the next send on.
			foreach (Action<object> handler in registered.ToArray())
			{
				handler(data);
			}
		}
	}

	public void SendMessage(IMessage message)
	{
		this.SendMessage(message.Id, message);
	}

	public void RegisterDataProvider(string name, object provider)
	{
		this.dataProviders[name] = provider;
	}

	public object FetchDataProvider(string name)
	{
		object provider;
		this.dataProviders.TryGetValue(name, out provider);
		return provider;
	}
}
