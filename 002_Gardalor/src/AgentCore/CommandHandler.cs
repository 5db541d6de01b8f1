/*
 * Base for handlers that receive a command as JSON text, turn it into the typed command class and
 * pass it on to the subclass's typed SendAsync. Start and CompleteAsync are empty hooks a subclass
 * may override, and only subclasses can reach the transport and the message factory.
 */
using System;
using System.Text.Json;
using ArchiveEpisodesAgent.WebSockets;

namespace AgentCore
{
	public abstract class CommandHandler<TCommand> : ICommandProcessor
		where TCommand : BaseClientCommand
	{
		private readonly IWebSocketTransport transport;
		private readonly IMessageFactory messageFactory;

		protected CommandHandler(IWebSocketTransport transport, IMessageFactory messageFactory)
		{
			this.transport = transport;
			this.messageFactory = messageFactory;
		}

		protected IWebSocketTransport GetConnection()
		{
			return transport;
		}

		protected IMessageFactory GetContext()
		{
			return messageFactory;
		}

		public virtual void Start()
		{
		}

		public virtual System.Threading.Tasks.Task CompleteAsync()
		{
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <exception cref="T:System.Exception">Команда неправильной структуры</exception>
		public System.Threading.Tasks.Task SendAsync(string json)
		{
			// Throws JsonException on malformed input, while the JSON literal null gives a null
			// command that is passed on unchanged.
			TCommand command = JsonSerializer.Deserialize<TCommand>(json);
			return SendAsync(command);
		}

		protected abstract System.Threading.Tasks.Task SendAsync(TCommand command);
	}
}
