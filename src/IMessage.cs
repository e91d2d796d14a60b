namespace Zenlevel.Core.Mvc.Messaging { public interface IMessage { Message Id { get; } object Data { get; } } }
