extern alias rp055;
using System.Linq;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
	/// <summary>
	/// Класс определяющий занятость сервера
	/// </summary>
	internal class ReservedServerMonitor : AppEnvironment.PeriodicCheckerBase<Gardalor.Box<Gardalor.Common.AvailabilityStatus>>
	{
		// Мьютэкс для блокировки доступа к спискам резервных серверов.
		private readonly object syncRoot = new object();
		/// <summary>
		/// Подключение к хранилищу
		/// </summary>
		private readonly IStorageConnector storageConnector;
		/// <summary>
		/// Переключатель резервации каналов
		/// </summary>
		private readonly ReservationChannelSwitcher channelSwitcher;
		/// <summary>
		/// Резервирование серверов
		/// </summary>
		private readonly Gardalor.Config.IServerReserving serverReserving;
		/// <summary>
		/// Конфигурация
		/// </summary>
		private readonly IVideowallConfigStore configStore;
		/// <summary>
		/// Идентификатор сервера
		/// </summary>
		private readonly System.Guid currentServerId;
		/// <summary>
		/// Текущая конфигурация
		/// </summary>
		private Gardalor.Config.CommonConfig currentConfig;
		/// <summary>
		/// Идентификаторы отслеживаемых серверов
		/// </summary>
		public System.Collections.Generic.List<System.Guid> ServerIds => serverIds;
		/// <summary>
		/// Логгер
		/// </summary>
		private readonly AccessRules.Logger logger = StorageLoggers.ServerLogger();
		/// <summary>
		/// Статусы серверов
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<System.Guid, Gardalor.RealTimeFrameProviding.ReservedServerStatus> serverStatuses = new System.Collections.Generic.Dictionary<System.Guid, Gardalor.RealTimeFrameProviding.ReservedServerStatus>();
		/// <summary>
		/// Идентификаторы серверов для резервации каналов
		/// </summary>
		private readonly System.Collections.Generic.List<System.Guid> serverIds = new System.Collections.Generic.List<System.Guid>();
		/// <summary>
		/// Конфигурации серверов которые доступны для резервации
		/// </summary>
		private readonly System.Collections.Generic.List<Gardalor.Config.SecServer> servers = new System.Collections.Generic.List<Gardalor.Config.SecServer>();
		/// <summary>
		/// Данные по ошибкам записи на сервера
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<System.Guid, SyncState> serverErrors = new System.Collections.Generic.Dictionary<System.Guid, SyncState>();
		/// <summary>
		/// Создаёт монитор резервируемых серверов
		/// </summary>
		public ReservedServerMonitor(IStorageConnector storageConnector, Gardalor.ConfigProviding.ISingleServerConfigReader configReader, ReservationChannelSwitcher channelSwitcher, IVideowallConfigStore configStore, Gardalor.Config.IServerReserving serverReserving)
		{
			// An unresolved id is kept as returned; it is passed to GetServerReservedChannels and
			// ApplyReservation as the local server.
			currentServerId = configReader.TryGetServerId();
			this.storageConnector = storageConnector;
			this.channelSwitcher = channelSwitcher;
			this.configStore = configStore;
			this.serverReserving = serverReserving;
			// Запускаем периодическую проверку серверов
			new AppEnvironment.IntervalTimer<Gardalor.Box<Gardalor.Common.AvailabilityStatus>>(this, 1000.0d).Start(UpdateChannelReservation);
		}

		/// <summary>
		/// Проверяет доступность сервера
		/// </summary>
		/// <param name="serverId">Идентификатор сервера</param>
		/// <returns>Доступность сервера</returns>
		public Gardalor.Box<Gardalor.Common.AvailabilityStatus> GetAvailability(System.Guid serverId)
		{
			// Фильтр серверов по искомому ID
			Gardalor.Config.SecServer secServer;
			// The lookup is locked because RefreshServers clears and refills the list on another
			// thread.
			lock (syncRoot)
			{
				secServer = servers.FirstOrDefault(server => server.Id == serverId);
			}

			// Если сервер не найден, возвращаем null
			if (secServer == null)
				return null;

			// Получаем для таких серверов ответ там сразу же
			if (secServer.UseFastReservation || secServer.UseConstantReservation)
			{
				// Servers with fast or constant reservation get a single request with a one-second
				// timeout and no retry.
				var response = RequestServerAvailability(secServer);

				// This call also updates the frame-saving error timer for the server, so it runs
				// even when the stored status is then overridden.
				var isResponseErrorState = GetServerStatus(response, secServer);

				lock (syncRoot)
				{
					// Constant reservation always stores ServiceIsEnded, so the timer keeps their
					// channels reserved whatever the server answers.
					serverStatuses[secServer.Id]
						= secServer.UseConstantReservation
						? Gardalor.RealTimeFrameProviding.ReservedServerStatus.ServiceIsEnded
						: isResponseErrorState;
				}

				// The returned availability follows the real response even when constant
				// reservation stored ServiceIsEnded.
				var needFinishReservation = isResponseErrorState == Gardalor.RealTimeFrameProviding.ReservedServerStatus.NoError;

				serverReserving.UpdateServerUnavailableStatus(serverId, needFinishReservation);

				return needFinishReservation
					? new Gardalor.Box<Gardalor.Common.AvailabilityStatus>(Gardalor.Common.AvailabilityStatus.Yes)
					: new Gardalor.Box<Gardalor.Common.AvailabilityStatus>(Gardalor.Common.AvailabilityStatus.No);
			}

			// TickCount is in milliseconds; the 60000 limit below bounds the retry loop to about
			// one minute.
			var startTime = System.Environment.TickCount;
			// Повторяем запрос, пока сервер не ответит, не более 60 сек
			Gardalor.RealTimeFrameProviding.ReservedServerStatus serverStatus;
			bool isServerAvailable;
			bool needRepeatRequest;
			do
			{
				var networkProtocol = AppEnvironment.NetworkProtocolProvider.GetProtocol();
				// A failed or mistyped response becomes null here, which GetServerStatus treats as
				// UnknownError.
				var response = AppEnvironment.ProxyRequestSession.SendRequest(new rp055::ServerCore.ServerIsAvailableRequest { ServerUrls = Gardalor.Config.SecServerExtensions.GetServerUrls(secServer, networkProtocol) }) as rp055::ServerCore.ServerIsAvailableInfo;

				serverStatus = GetServerStatus(response, secServer);

				isServerAvailable = serverStatus == Gardalor.RealTimeFrameProviding.ReservedServerStatus.NoError;

				serverReserving.UpdateServerUnavailableStatus(serverId, isServerAvailable);

				// Only UnknownError is retried; FrameSavingError ends the loop at once since
				// retrying would not clear the 120-second window.
				needRepeatRequest = !AppEnvironment.TimeoutChecker.IsTimeoutExpired(startTime, 60000) && serverStatus == Gardalor.RealTimeFrameProviding.ReservedServerStatus.UnknownError;
			}
			while (needRepeatRequest);

			lock (syncRoot)
			{
				// The status is stored only after the loop, so the timer never sees an
				// intermediate retry result.
				serverStatuses[secServer.Id] = serverStatus;
			}

			return isServerAvailable
				? new Gardalor.Box<Gardalor.Common.AvailabilityStatus>(Gardalor.Common.AvailabilityStatus.Yes)
				: new Gardalor.Box<Gardalor.Common.AvailabilityStatus>(Gardalor.Common.AvailabilityStatus.No);
		}
		/// <summary>
		/// Refreshing rebuilds all lists from the stored config on a long-running task, off the
		/// caller's thread.
		/// </summary>
		public void StartServerListRefresh()
		{
			System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(RefreshServers, System.Threading.Tasks.TaskCreationOptions.LongRunning);
			task.Start();
		}

		/// <summary>
		/// Отправляет сообщение серверу и получает ответ
		/// </summary>
		/// <param name="server">Сервер</param>
		/// <returns>Ответ сервера</returns>
		private rp055::ServerCore.ServerIsAvailableInfo RequestServerAvailability(Gardalor.Config.SecServer server)
		{
			var networkProtocol = AppEnvironment.NetworkProtocolProvider.GetProtocol();
			var topLevelRequest = new rp055::ServerCore.ServerIsAvailableRequest { ServerUrls = Gardalor.Config.SecServerExtensions.GetServerUrls(server, networkProtocol) };
			// A short timeout keeps the fast path from blocking the caller.
			topLevelRequest.TimeoutMs = 1000; // 1 - секунда
			return AppEnvironment.ProxyRequestSession.SendRequest(topLevelRequest) as rp055::ServerCore.ServerIsAvailableInfo;
		}
		/// <summary>
		/// Called by the interval timer every 1000 ms for each tracked server; does nothing until a
		/// status exists for that server.
		/// </summary>
		private void UpdateChannelReservation(System.Guid serverId)
		{
			// Если сервер не в списке известных, пропускаем обновление
			Gardalor.RealTimeFrameProviding.ReservedServerStatus status;
			lock (syncRoot)
			{
				if (!serverStatuses.TryGetValue(serverId, out status))
					return;
			}
			// Если нет конфигурации, пропускаем обновления
			var config = currentConfig;
			// The field is copied to a local so a concurrent refresh cannot swap it between the
			// check and the use.
			if (config == null)
				return;

			Gardalor.RealTimeFrameProviding.ReservedServerStatus ReservedServerStatus;

			// The status was read under the lock above, so a concurrent refresh cannot affect it.
			ReservedServerStatus = status;

			channelSwitcher.ApplyReservation(serverId, ReservedServerStatus, config, currentServerId);
		}

		/// <summary>
		/// Обновить состояние резервации
		/// </summary>
		private void UpdateReservedServers()
		{
			// Если нет конфигурации, выходим
			if (currentConfig == null)
				return;

			lock (syncRoot)
			{
				// All four collections are cleared together so they always describe the same set
				// of servers.
				serverIds.Clear();
				serverStatuses.Clear();
				servers.Clear();
				serverErrors.Clear();
			}

			// Reserved channels are those this server backs up; a monitored server is any server
			// owning at least one of them.
			var serverReservedChannels = currentConfig.GetServerReservedChannels(currentServerId);

			lock (syncRoot)
			{
				foreach (var server in currentConfig.Servers)
				{
					// Если у сервера нет каналов для резервации, пропускаем его.
					if (!currentConfig.GetServerChannels(server.Id).Any(secChannel => serverReservedChannels.Contains(secChannel)))
						continue;

					logger.Info($"Added a server to track the backup.name: {server.Name}, id: {server.Id}.");

					var serverErrorInfo = new SyncState();

					serverErrors.Add(server.Id, serverErrorInfo);

					// Добавляем в списки
					serverIds.Add(server.Id);
					servers.Add(server);
					// New servers start as UnknownError, so the timer reserves their channels
					// until the first successful poll.
					serverStatuses.Add(server.Id, Gardalor.RealTimeFrameProviding.ReservedServerStatus.UnknownError);
				}
			}
		}

		/// <summary>
		/// Обновляет состояние информации о записи архива на сервер
		/// </summary>
		/// <param name="serverId">Идентификатор сервера.</param>
		/// <param name="isError">True - возникла ошибка при записи.</param>
		/// <returns>True - ошибки нет.</returns>
		private bool CheckFramesSavingError(System.Guid serverId, bool isError)
		{
			// A frame-saving error counts only after it persists for 120000 ms; for example,
			// errors starting at 10:00:00 turn into a failure from 10:02:00.
			var c = 120000; // Таймаут проверки записи архива 120 секунд

			try
			{
				// An unknown server id throws here and is logged below, and the method then
				// reports no error.
				var serverError = serverErrors[serverId];

				if (isError)
				{
					// Если была ошибка и записывается дата начала ошибки
					if (serverError.IsSynced)
					{
						// Here IsSynced marks an error window in progress; returns false once the
						// window is older than 120 s.
						return serverError.LastChanged.AddMilliseconds(c) > System.DateTime.UtcNow;
					}
					// The first error reported starts the window and is not yet treated as a
					// failure.
					serverError.IsSynced = true;
					serverError.LastChanged = System.DateTime.UtcNow;
					return true;
				}

				// Ошибки нет, сбрасываем флаг ошибки
				serverError.IsSynced = false;
				return true;
			}
			catch(System.Exception exception)
			{
				logger.Error(exception, "Error during check archive writing failure status");
			}
			
			return true;
		}

		/// <summary>
		/// Обрабатывает ответ полученный в ответ на запрос isAlive от сервера.
		/// </summary>
		/// <param name="response">Ответ от сервера.</param>
		/// <param name="server">Сервер.</param>
		/// <returns>Состояние сервера.</returns>
		private Gardalor.RealTimeFrameProviding.ReservedServerStatus GetServerStatus(rp055::ServerCore.ServerIsAvailableInfo response, Gardalor.Config.SecServer server)
		{
			// A reply counts when it comes from the expected server or reports itself active.
			var isResponseOk = response != null && (response.ServerId == server.Id || response.IsActive);

			// This runs before the reply check so the error window advances even for unusable
			// replies.
			var isErrorStateOk = CheckFramesSavingError(server.Id, response?.IsErrorInFramesSaving ?? false);

			if (!isResponseOk)
				return Gardalor.RealTimeFrameProviding.ReservedServerStatus.UnknownError;

			if (!isErrorStateOk)
			{
				return Gardalor.RealTimeFrameProviding.ReservedServerStatus.FrameSavingError;
			}

			return Gardalor.RealTimeFrameProviding.ReservedServerStatus.NoError;
		}
		/// <summary>
		/// The config field is replaced without the lock; readers take their own copy.
		/// </summary>
		private void RefreshServers()
		{
			// Загружаем конфигурацию
			currentConfig = configStore.GetConfig();

			try
			{
				// Обновляем список серверов
				UpdateReservedServers();
			}
			catch(System.Exception exception)
			{
				// A failed rebuild leaves the collections empty or partly filled until the next
				// refresh.
				AppEnvironment.ErrorLog.LogException(exception, "EXC: Error updating the list of servers for reservation.");
			}
		}
	}
}
