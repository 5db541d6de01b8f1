/*
 * Contract that exposes a client's online state, its string properties and its connection request.
 */
namespace RequestProcessors
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Gardalor;
	using ServerCore;

	public interface IMetadataProvider
	{
		/// <summary>Клиент подключен? Сессия создана?</summary>
		bool IsOnline { get; }

		IReadOnlyDictionary<string, string> Properties { get; }

		ClientConnectionRequest ProviderInfo { get; }

		/// <summary>
		/// Takes an asynchronous action that is given web socket connections and returns a task to
		/// await.
		/// </summary>
		Task ProcessItemsAsync(Func<IWebSocketConnection, Task> action);
	}
}
