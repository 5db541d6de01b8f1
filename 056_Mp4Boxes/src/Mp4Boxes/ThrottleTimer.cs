using System;

namespace Mp4Boxes
{
    /// <summary>
    ///     Этот класс позволяет накладывать задержки с точностью до миллисекунды с учетом уже проведенной работы.
    ///     Использовать его нужно если например имитировать поток с какими-то реальными задержками. 
    /// </summary>
    public class ThrottleTimer
    {
        /// <summary>
        /// desiredTimeSpan is the minimum interval between calls, in milliseconds.
        /// </summary>
        public ThrottleTimer(int desiredTimeSpan)
        {
            _desiredTimeSpan = desiredTimeSpan;
            _lastTime = Environment.TickCount;
        }

        /// <summary>
        /// Вызывать по приходу каждой очередной единицы данных.
        /// Если с прошлого вызова прошло меньше заданного времени, выполняется ожидание оставшегося времени.
        /// </summary>
        public void Throttle()
        {
            _currTime = Environment.TickCount;
            var timeDurationSinceLastCall = _currTime - _lastTime;
            // A negative difference means TickCount wrapped around; in that case no sleep happens.
            if (timeDurationSinceLastCall >= 0 && timeDurationSinceLastCall < _desiredTimeSpan)
            {
                ThreadWorker.SleepMilliseconds(_desiredTimeSpan - timeDurationSinceLastCall);
            }

            // Read again after sleeping, so the sleep counts toward the next interval.
            _lastTime = Environment.TickCount;
        }


        private readonly int _desiredTimeSpan;
        private int _lastTime;
        private int _currTime;
    }
}
