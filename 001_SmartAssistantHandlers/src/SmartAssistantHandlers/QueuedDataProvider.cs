using System;
using System.Linq;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using EventAttachments;
using MessengerBotCommon;
using MessengerBotIntegration.Exceptions;

namespace SmartAssistantHandlers
{
    /// <summary>
    /// Этот класс предоставляет клиент API-интерфейса для получения данных об очередях.
    /// </summary>
    internal class QueuedDataProvider : IQueueApiProvider, IBotComponent
    {
        #region Закрытые поля

        /// <summary>
        /// Сессия бота, предоставляющая конфигурацию.
        /// </summary>
        private readonly IBotSession _session;

        /// <summary>
        /// Представляет интерфейс предоставляющий функционал для чтения и наблюдения за общими сетевыми настройками сервера.
        /// </summary>
        private readonly ISingleServerConfigReader _serverReader;

        /// <summary>
        /// Клиент API-интерфейса очередей.
        /// </summary>
        private IQueueApi _provider;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="QueuedDataProvider"/>.
        /// </summary>
        /// <param name="session">Сессия бота.</param>
        /// <param name="reader">Обозреватель за общими сетевыми настройками сервера.</param>
        public QueuedDataProvider(IBotSession session, ISingleServerConfigReader reader)
        {
            _session = session;
            _serverReader = reader;
            // Each disconnect recalculates the server address, because the configuration may point
            // to another server after reconnecting.
            _session.Disconnected += UpdateComputeDistributionProvider;
        }

        #endregion

        #region Открытые методы

        /// <summary>
        /// Доставляет клиент API-интерфейса очередей.
        /// Если клиент был создан ранее, то он будет возвращен.
        /// </summary>
        /// <returns>Клиент API-интерфейса очередей.</returns>
        public IQueueApi GetQueueApi()
        {
            // The client is built once and cached; it is only rebuilt when the session
            // disconnects.
            if (_provider != null)
            {
                return _provider;
            }

            // This can throw when no enabled queue-length camera exists; unlike the disconnect
            // handler, the exception reaches the caller here.
            var url = CalculateQueuedATUrl();
            _provider = new HttpQueueClient(url);
            return _provider;
        }
        #endregion

        #region Закрытые методы

        /// <summary>
        /// Обновляет клиент API-интерфейса очередей.
        /// </summary>
        private void UpdateComputeDistributionProvider()
        {
            // Runs from an event handler, so errors are reported rather than thrown; on failure
            // the previous client stays in place.
            try
            {
                var url = CalculateQueuedATUrl();
                _provider = new HttpQueueClient(url);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex, "Error update QueuedAtaprovider");
            }
        }

        /// <summary>
        /// Вычисляет базовый адрес API-интерфейса очередей.
        /// </summary>
        /// <returns>Базовый адрес API-интерфейса очередей.</returns>
        private string CalculateQueuedATUrl()
        {
            // The local server wins when it hosts at least one suitable channel, which avoids a
            // request to another server.
            var serverId = _serverReader.TryGetServerId();
            var config = _session.GetConfig();
            if (ServerHasChannelWithContdrolQueueLength(config, serverId))
            {
                // The trailing slash keeps the base address ending in a separator before the
                // relative API path is added.
                return $"{config.GetServer(serverId).GetServerUrl()}/";
            }
            // Otherwise the first enabled channel with the analyzer in configuration order decides
            // which server is used.
            var sectionChannelObjectAvailableQueueLengthControl = config.ChannelsConfig.SecChannels.FirstOrDefault(IsQueueLengthControlChannel);
            if (sectionChannelObjectAvailableQueueLengthControl is null) throw new QueueChannelsNotFoundException("There are no cameras with the queue length control in the current configuration. (F3393374-FF80-4B2A-82A6-B4C70D68FF8E)");
            var computeServerSectionObject = config.GetServerByChannel(sectionChannelObjectAvailableQueueLengthControl.Id);
            return $"{computeServerSectionObject.GetServerUrl()}/";
        }

        /// <summary>
        /// Проверяет наличие на сервере каналов с разрешением анализатора количества ожидающих.
        /// </summary>
        /// <param name="commonConfig">Общая конфигурация БД.</param>
        /// <param name="serverId">Идентификатор сервера.</param>
        /// <returns>Имеет ли сервер с данным ID, каналы с наличием разрешения анализатора количества ожидающих. true - наличие канала на сервере с разрешением анализатора количества ожидающих; false - Отсутствие каналов с разрешением анализатора количества ожидающих на сервере.</returns>
        private bool ServerHasChannelWithContdrolQueueLength(CommonConfig commonConfig, Guid serverId)
        {
            return commonConfig.GetServerChannels(serverId)
                .Any(IsQueueLengthControlChannel);
        }

        /// <summary>
        /// Проверяет, что канал включён и к нему подключён анализатор количества ожидающих.
        /// </summary>
        /// <param name="channel">Канал.</param>
        /// <returns>true - канал включён и имеет анализатор количества ожидающих; иначе false.</returns>
        private bool IsQueueLengthControlChannel(SecChannel channel)
        {
            // The identifier names the queue-length analyzer; a channel counts only if that
            // analyzer is attached and the channel is enabled.
            return channel.IsAttachedAnalyst("35FC4843-AE5F-4954-8C38-B899224ED576") && !channel.IsDisabled;
        }
        #endregion
    }
}
