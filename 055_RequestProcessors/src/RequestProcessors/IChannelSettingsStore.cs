namespace RequestProcessors
{
	using System.Threading;
	using System.Threading.Tasks;
	using Gardalor.Config;
	using Gardalor.ConfigProviding;
	using Logging;

	/// <summary>
	/// Интерфейс, предоставляющй доступ к конфигурации безопасного канала и к состоянию <see cref="WebSocketConnection"/>.
	/// </summary>
	public interface IChannelSettingsStore : IAnalyticsLifecycle
	{
		/// <summary>
		/// Предоставляет текущее состояние безопасного канала в асинхронном режиме.
		/// </summary>
		/// <param name="channel">
		/// Безопасный канал
		/// </param>
		/// <returns>
		/// Текущее состояние безопасного канала
		/// </returns>
		Task<WebSocketConnection> LoadChannelSettingsAsync(SecChannel channel);

		/// <summary>
		/// Записывает состояние в конфигурационный файл в асинхронном режиме.
		/// </summary>
		/// <param name="state">
		/// Состояние безопасного канала
		/// </param>
		/// <param name="channel">
		/// Безопасный канал
		/// </param>
		/// <param name="token">
		/// Токен отмены задачи
		/// </param>
		Task SaveChannelSettingsAsync(WebSocketConnection state, SecChannel channel, CancellationToken token);
	}
}
