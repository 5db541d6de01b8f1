using System.Collections.Generic;

namespace AnalystConfiguration
{
	/// <summary>
	/// Синхронизация времени между сервером и ЦК.
	/// </summary>
	public class TimeSynchronizer
	{
		/// <summary>
		/// Источник системного времени
		/// </summary>
		private readonly AppEnvironment.ITimeSource timeSource;
		/// <summary>
		/// Журнал
		/// </summary>
		private readonly AccessRules.Logger logger = StorageLoggers.ServerLogger();
		/// <summary>
		/// Создаёт синхронизатор времени
		/// </summary>
		/// <param name="timeSource">Источник системного времени</param>
		public TimeSynchronizer(AppEnvironment.ITimeSource timeSource)
		{
			this.timeSource = timeSource;
		}

		/// <summary>
		/// Синхронизация
		/// </summary>
		/// <param name="configClient">Подключение к Центральному серверу</param>
		public void SynchronizeTime(IServerConfigClient configClient)
		{
			// Количество попыток подключений к серверу
			var counterOfAttempts = 10;
			// Заводим массив для сбора данных
			var listServerTime = new List<System.DateTime>();

			// Запускаем цикл получения времени
			for (var ix = 0; ix < counterOfAttempts; ix++)
			{
				// Ten samples are taken and averaged to smooth out per-request jitter.
				System.DateTime approximateServerTime;
				try
				{
					approximateServerTime = GetServerTime(configClient);
				}
				catch(Gardalor.ConfigProviding.ConfigStorageException exception)
				{
					StorageLoggers.LogError(exception, "Failed to synchronize time");

					// One failed sample drops the whole run without changing the clock; the
					// exception is not rethrown.
					return;
				}

				// Обнаружили время сервера на пред стадии
				listServerTime.Add(approximateServerTime);
			}

			var averageTicks = (double)0;
			// Ищем среднее время
			for (var ix = 0; ix < counterOfAttempts; ix++)
			{
				// Dividing each sample before summing keeps the double within range; precision is
				// then below a tick.
				averageTicks += (double)listServerTime[ix].Ticks / counterOfAttempts;
			}
			// По найдем ему дату
			var averageDateTimeOfServer = new System.DateTime((long)averageTicks, System.DateTimeKind.Utc);
			// Обнаружем зазнаницу	
			var timeDelta = averageDateTimeOfServer.Subtract(System.DateTime.UtcNow);

			// Синхронизируем только больше чем на две секунды
			if (System.Math.Abs(timeDelta.TotalSeconds) > 2)
			{
				// Устанавливаем время сервера
				timeSource.SetUtcTime(averageDateTimeOfServer);
				// The clock is set only when it is off by more than 2 seconds, to avoid stepping
				// it on small jitter.
				logger.Info("Discounted outline of servers time.Synchronize. "
					+ $"Year: {averageDateTimeOfServer.Year}, "
					+ $"Month: {averageDateTimeOfServer.Month}, "
					+ $"Day: {averageDateTimeOfServer.Day}, "
					+ $"Hours: {averageDateTimeOfServer.Hour}, "
					+ $"Minutes: {averageDateTimeOfServer.Minute}, "
					+ $"Seconds:{averageDateTimeOfServer.Second}"
				);
			}
			else
			{
				logger.Info("Server and ECC time is synchronized.");
			}
		}

		/// <summary>
		/// Получить точное время
		/// </summary>
		/// <param name="configClient">Подключение к Центральному серверу</param>
		/// <returns>Точное время</returns>
		private System.DateTime GetServerTime(IServerConfigClient configClient)
		{
			// Получить время до запроса
			var timeBeforeRequest = System.DateTime.UtcNow;

			// 2. Получить время сервера
			var serverTime = configClient.GetDateTimeLabel().DateTimeUtc;

			// 3. Получить время после запроса
			var timeAfterRequesr = System.DateTime.UtcNow;

			// 4. Обчисление дельты запроса и коррекция времени с сервера
			var delta = timeAfterRequesr.Subtract(timeBeforeRequest);
			// The full round trip is added to the server time; for example, a 40 ms request shifts
			// the sample by 40 ms.
			return serverTime.Add(delta);
		}
	}
}
