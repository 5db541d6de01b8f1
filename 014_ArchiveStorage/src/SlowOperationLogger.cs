using System;

namespace ArchiveStorage
{
	/// <summary>
	/// Пишет в журнал имя операции и её длительность, если с вызова Start до вызова Stop прошло больше указанного в конструкторе времени.
	/// </summary>
	class SlowOperationLogger : ISyncController
	{
		/// <summary>
		/// Порог в миллисекундах, заменяющий значение по умолчанию, если задан
		/// </summary>
		public static int DefaultThresholdMs;

		/// <summary>
		/// Threshold in milliseconds; only a duration strictly above it is logged.
		/// </summary>
		readonly int delayArchive;
		int tickStart;

		public SlowOperationLogger(int delayArchive = 1500)
		{
			// A nonzero DefaultThresholdMs replaces only the default 1500; any other value passed
			// to the constructor is kept as is.
			if (DefaultThresholdMs == 0) { this.delayArchive = delayArchive; }
			else { this.delayArchive = delayArchive == 1500 ? DefaultThresholdMs : delayArchive; }
		}

		/// <summary>
		/// В точке входа запоминаем время старта
		/// </summary>
		public void Start(string name = "")
		{
			tickStart = Environment.TickCount;
		}

		/// <summary>
		/// В точке выхода считаем время, прошедшее с входа. Если оно больше порога, то пишем журнал.
		/// </summary>
		/// <param name="name"></param>
		public void Stop(string name)
		{
			// TickCount wraps about every 24.9 days, but int subtraction still gives the right
			// difference for intervals shorter than that.
			int delay = Environment.TickCount - tickStart;
			if (delay > delayArchive) { ArchiveCommon.LogManager.GetLogger("DelayArchive").Debug(string.Format("{0} {1} ms.", name, delay)); }
		}
	}
}
