/*
 * Contract for a session host that hands out a command processor for a given command type and
 * context, and also carries an analytics lifecycle and disposal.
 */
namespace RequestProcessors
{
	using System;
	using System.Threading.Tasks;
	using Gardalor.ClientServer.WebSockets;
	using Logging;
	using ServerCore;

	/// <summary>Менеджер сессий</summary>
	[ServiceModeAttribute(ServiceModeAttribute.Mode.Unrecoverable)]
	internal interface ICommandHost : IAnalyticsLifecycle, IDisposable
	{
		/// <summary>Извлекает специальный процессор веб-сокета</summary>
		CommandProcessor GetCommandProcessor(CommandType commandType, CommandContext context);

		/// <summary>
		/// Asynchronous setup of the host; callers await the returned task.
		/// </summary>
		Task InitializeAsync();
	}
}
