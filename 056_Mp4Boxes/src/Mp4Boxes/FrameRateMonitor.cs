using System;

namespace Mp4Boxes
{
	/// <summary>
    ///     Класс выявляет задержки между событиями (например, приходом кадров) и выводит их в лог.
    ///     В лог выводятся только задержки больше секунды.
    ///     Накопленное время и время без событий периодически выводится в отдельный лог с ограничением частоты.
    /// </summary>  
	public class FrameRateMonitor
	{
		/// <summary>
        ///     Инициализация класса монитора времени.
        /// </summary>
        /// <param name="name">Имя, по которому будет идентифицирован лог.</param>
        public FrameRateMonitor(string name)
		{
            // The name serves both as the logger name and as the default tag for RegisterEventNow.
            _name = name;
            _logger = LogHelper.GetLogger(name);
            // The throttled summary goes to a separate "_Shrinked" logger so the periodic totals
            // do not flood the main log.
            _shrinkedLogger.Name = name + "_Shrinked";
		}

		/// <summary>
        ///     Обновите информацию о задержке по приходу очередного кадра.
        ///     Объект выявляет задержки и выводит их в лог.
        ///     В целях оптимизации накладных расходов выводятся сообщения только о значимых задержках.
        /// </summary>
        /// <param name="tag">
        ///     Дополнительный тег в сообщения лога для идентификации источника.
        /// </param>
        /// <param name="timestamp">Время прихода очередного кадра.</param>
		public void RegisterEvent(string tag, DateTime timestamp)
		{
			// The first event has no predecessor, so it only sets the baseline and no delay is
			// measured.
			DateTime? prevTimeOfFrame = _currTimeOfFrame;
			if (prevTimeOfFrame != null)
			{
				var delay = (timestamp - prevTimeOfFrame.Value).TotalSeconds;
				// This accumulates every interval, including short ones, so it is the total time
				// covered by events.
				_greaterSeconds = _greaterSeconds + delay;
				// Only gaps longer than one second count as "no events" time and are logged.
				// Example: frames 1.5 s apart add 1.5 to both totals.
				if (delay > 1)
				{
					_noEventsSeconds = _noEventsSeconds + delay;
					// The message reports the index of the event before the gap, because the
					// counter is incremented afterwards.
					_logger.Warn($"Delay detected {delay} seconds on  {_framesCount} event");
				}
			}
			_framesCount++;
			_currTimeOfFrame = timestamp;
			_shrinkedLogger.WriteThrottled(tag,
				$"ReceiveSecs={_greaterSeconds:F1}, NoEventsSecs={_noEventsSeconds:F1}",
			false);
		}

		/// <summary>
        ///     Обновите информацию о задержке по приходу очередного кадра.
        ///     В качестве тега используется имя, переданное в конструктор. См. <see cref="RegisterEvent(string,DateTime)"/>
        /// </summary>
        /// <param name="timestamp">Время прихода очередного кадра.</param>
        public void RegisterEventNow(DateTime timestamp)
		{
			RegisterEvent(_name, timestamp);
		}

        private readonly ArchiveReadContext.ILog _logger;
        private DateTime? _currTimeOfFrame = null;
		private double _noEventsSeconds = 0;
		private double _greaterSeconds = 0;
        private readonly string _name;
        private int _framesCount = 0;
        /// <summary>
        /// The summary line is limited to one write per 60000 ms.
        /// </summary>
        private readonly ErrorReporter _shrinkedLogger = new ErrorReporter(60000, false);

    }
}
