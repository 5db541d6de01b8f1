using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
	/// <summary>
	/// Переключает резервацию каналов в зависимости от состояния серверов.
	/// </summary>
	internal class ReservationChannelSwitcher
	{
		/// <summary>
		/// Локатор
		/// </summary>
		private readonly IServerStateNotifier serverStateNotifier;
		/// <summary>
		/// Публикатор событий
		/// </summary>
		private readonly AppEnvironment.CoreEventPublisher eventPublisher;
		/// <summary>
		/// Логгер
		/// </summary>
		private readonly AccessRules.Logger logger = AppEnvironment.ErrorLog.GetLogger("Reserving");
		/// <summary>
		/// Блокировка доступа к резервации каналов
		/// </summary>
		private readonly object syncRoot = new System.Object();
		/// <summary>
		/// Список зарезервированных каналов
		/// </summary>
		private readonly List<System.Guid> reservedChannelIds = new List<Guid>();
		/// <summary>
		/// Создаёт переключатель резервации каналов
		/// </summary>
		/// <param name="serverStateNotifier">Уведомитель о состоянии серверов</param>
		/// <param name="eventPublisher">Публикатор событий</param>
		public ReservationChannelSwitcher(IServerStateNotifier serverStateNotifier, AppEnvironment.CoreEventPublisher eventPublisher)
		{
			this.serverStateNotifier = serverStateNotifier;
			this.eventPublisher = eventPublisher;
		}
		/// <summary>
		/// Резервирует или освобождает каналы сервера по его состоянию
		/// </summary>
		/// <param name="serverId">Идентификатор отслеживаемого сервера</param>
		/// <param name="ReservedServerStatus">Состояние отслеживаемого сервера</param>
		/// <param name="config">Конфигурация</param>
		/// <param name="currentServerId">Идентификатор текущего сервера</param>
		public void ApplyReservation(System.Guid serverId, Gardalor.RealTimeFrameProviding.ReservedServerStatus ReservedServerStatus, Gardalor.Config.CommonConfig config, System.Guid currentServerId)
		{
			// Проверяем входные параметры
			if (config == null)
				throw new System.ArgumentNullException(nameof(config));

			// Only channels this server is configured to back up are touched; other channels of
			// the monitored server are ignored.
			var serverReservedChannels = config.GetServerReservedChannels(currentServerId);
			var haveChaneges = false;
			// Признак снятия резервации
			var needRemoveReservedChannels = false;

			// The lock serialises changes to reservedChannelIds when several servers are applied
			// at once.
			lock (syncRoot)
			{
				foreach (var secChannel in config.GetServerChannels(serverId))
				{
					if (!serverReservedChannels.Contains(secChannel))
						continue;

					switch (ReservedServerStatus)
					{
						case Gardalor.RealTimeFrameProviding.ReservedServerStatus.NoError:
							{
								// Releasing happens only for channels this switcher reserved
								// earlier, so a repeated NoError does nothing.
								if (reservedChannelIds.Contains(secChannel.Id))
								{
									// The stop flag is set even if the notification then fails, so
									// the stop event can be published without a released channel.
									needRemoveReservedChannels = true;
									StopChannelReservation(secChannel);
								}
								break;
							}
						default:
							{
								// Any non-NoError status reserves the channel once; later calls
								// with the same status change nothing.
								if (!reservedChannelIds.Contains(secChannel.Id))
								{
									// ServiceIsEnded reserves channels silently; with several
									// channels, the last newly reserved one decides whether the
									// start event is published.
									haveChaneges = ReservedServerStatus != Gardalor.RealTimeFrameProviding.ReservedServerStatus.ServiceIsEnded;
									StartChannelReservation(secChannel);
								}
								break;
							}
					}
				}
			}

			// Сообщаем о событии только если состояние изменилось
			if (haveChaneges)
			{
				// Events are published outside the lock so slow subscribers do not block other
				// servers.
				PublishReservingStarted(serverId, currentServerId, ReservedServerStatus);
			}

			// Сообщаем о событии только если состояние изменилось
			if (needRemoveReservedChannels)
			{
				PublishReservingStopped(serverId, currentServerId);
			}
		}

		/// <summary>
		/// Отправляем локатору сообщение об окончании резервации канала.
		/// </summary>
		/// <param name="channel">Канал</param>
		private void StopChannelReservation(Gardalor.Config.SecChannel channel)
		{
			try
			{
				logger.Info($"We sent the channel to the end of the reservation: {channel.Id}.");

				// Отпускаем канал
				serverStateNotifier.NotifyServerReset(channel.Id);
				// Обновляем состояние
				reservedChannelIds.Remove(channel.Id);
			}
			catch (System.Exception exception)
			{
				AppEnvironment.ErrorLog.LogException(exception, $"EXC: Error trying to send stop reservation channel: {channel.Id}.");
			}
		}

		/// <summary>
		/// Отправляем локатору сообщение о начале резервации канала.
		/// </summary>
		/// <param name="channel">Канал</param>
		private void StartChannelReservation(Gardalor.Config.SecChannel channel)
		{
			try
			{
				logger.Info($"We sent the channel to the beginning of the reservation: {channel.Id}.");

				// Резервируем канал
				serverStateNotifier.NotifyServerRemoved(channel.Id);
				// Обновляем состояние
				reservedChannelIds.Add(channel.Id);
			}
			catch (System.Exception exception)
			{
				AppEnvironment.ErrorLog.LogException(exception, $"EXK: Error trying to send a reservation channel: {channel.Id}.");
			}
		}

		/// <summary>
		/// Записать факт начала резервирования
		/// </summary>
		/// <param name="serverId">Идентификатор резервируемого сервера</param>
		/// <param name="currentServerId">Идентификатор текущего сервера</param>
		/// <param name="status">Статус сервера</param>
		private void PublishReservingStarted(System.Guid serverId, System.Guid currentServerId, Gardalor.RealTimeFrameProviding.ReservedServerStatus status)
		{
			var hbFeventReserving = new Gardalor.RealTimeFrameProviding.ReservingStartedEvent(serverId, currentServerId, status);
			// Сообщаем в журнал событий о начале резервирования
			eventPublisher.Publish(hbFeventReserving);
		}

		/// <summary>
		/// Записать факт окончания резервирования
		/// </summary>
		/// <param name="serverId">Идентификатор резервируемого сервера</param>
		/// <param name="currentServerId">Идентификатор текущего сервера</param>
		private void PublishReservingStopped(System.Guid serverId, System.Guid currentServerId)
		{
			var hbFeventReserving = new Gardalor.RealTimeFrameProviding.ReservingStoppedEvent(serverId, currentServerId);
			// Сообщаем в журнал событий окончании резервирования
			eventPublisher.Publish(hbFeventReserving);
		}
	}
}
