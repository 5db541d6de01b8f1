namespace AnalystConfiguration
{
	/// <summary>
	/// Контейнер синхронизации времени по таймеру
	/// </summary>
	public class PeriodicTimeSync
	{
		/// <summary>
		/// Синхронизатор времени
		/// </summary>
		private readonly TimeSynchronizer timeSynchronizer;
		/// <summary>
		/// Токен отмены
		/// </summary>
		private System.Threading.CancellationTokenSource cancellationTokenSource;
		/// <summary>
		/// Период ожиданий между синхронизациями
		/// </summary>
		private int syncPeriodMs = 43200000; // 12 часов
		/// <summary>
		/// Период ожиданий между синхронизациями в случае ошибки.
		/// </summary>
		private int errorRetryPeriodMs = 300000; // Пять минут
		// Объект блокировки для команд.
		private readonly object syncRoot = new object();
		/// <summary>
		/// Обработчик синхронизации времени
		/// </summary>
		/// <param name="timeSynchronizer">Синхронизатор времени</param>
		public PeriodicTimeSync(TimeSynchronizer timeSynchronizer)
		{
			this.timeSynchronizer = timeSynchronizer;
		}
		/// <summary>
		/// Запускает периодическую синхронизацию времени с сервером.
		/// </summary>
		/// <param name="configDataProvider">Подключение к Центральному серверу</param>
		public void Start(IServerConfigClient configDataProvider)
		{
			if (configDataProvider == null)
				throw new System.ArgumentNullException(nameof(configDataProvider));

			// The lock keeps two concurrent Start calls from leaving two loops running.
			lock (syncRoot) // отменяем прежний цикл и запускаем новый
			{
				// The previous source is cancelled but not disposed.
				cancellationTokenSource?.Cancel(); // Отменяем старую задачу
				cancellationTokenSource = new System.Threading.CancellationTokenSource();
				// The lambda reads the field inside the task, so a quick second Start may give the
				// first loop the new token.
				System.Threading.Tasks.Task.Run(() => SynchronizationLoopAsync(configDataProvider, cancellationTokenSource.Token));
				// Цикл синхронизации выполняется в отдельной задаче
			}
		}

		/// <summary>
		/// Асинхронная функция с бесконечным циклом синхронизации. 
		/// </summary>
		/// <param name="configDataProvider">Подключение к Центральному серверу</param>
		/// <param name="token">Токен работы сервиса</param>
		/// <returns>Выполнение задачи</returns>
		private async System.Threading.Tasks.Task SynchronizationLoopAsync(IServerConfigClient configDataProvider, System.Threading.CancellationToken token)
		{
			try
			{
				// Цикл отслеживает положение токена, пока не закочит работу
				while (!token.IsCancellationRequested)
				{
					// Синхронизируем время
					try
					{
						// Использует синхронизатор времени (в отдельном потоке)
						await RunSynchronizationTask(configDataProvider).ConfigureAwait(false);
						// Ждём до следующей синхронизации
						await System.Threading.Tasks.Task.Delay(syncPeriodMs, token).ConfigureAwait(false);
					}
					catch(System.OperationCanceledException)
					{
						// Cancellation is rethrown so it reaches the outer handler rather than
						// being logged as a failure.
						throw;
					}
					catch (System.Exception exception)
					{
						// Errors from SynchronizeTime itself mostly don't reach here, since it
						// catches ConfigStorageException and returns.
						StorageLoggers.LogError(exception, "Failed to synchronize server time with ECC.");

						// При ошибке ждём перед повторной попыткой.
						await System.Threading.Tasks.Task.Delay(errorRetryPeriodMs, token).ConfigureAwait(false);
					}
				}
			}
			catch (System.OperationCanceledException)
			{
				// Синхронизация остановлена
			}
		}
		/// <summary>
		/// Синхронизатор времени в отдельной задаче
		/// </summary>
		/// <param name="configDataProvider">Подключение к Центральному серверу</param>
		/// <returns>Выполнение задачи</returns>
		private System.Threading.Tasks.Task RunSynchronizationTask(IServerConfigClient configDataProvider)
		{
			// Synchronisation blocks on ten network calls, so it runs on a dedicated long-running
			// task instead of the pool.
			var task = new System.Threading.Tasks.Task(() => this.timeSynchronizer.SynchronizeTime(configDataProvider), System.Threading.Tasks.TaskCreationOptions.LongRunning);
			task.Start();
			return task;
		}
	}
}
