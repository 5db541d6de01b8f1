/*
 * Schedules each enqueued item for release at arrival time plus a buffering delay, spacing
 * releases by the average arrival interval. Enqueue refreshes that interval and the delay,
 * schedules the item after the previous one and nudges the schedule in small steps toward measured
 * drift. HasData and Dequeue compare scheduled times with the caller's clock. The queue keeps its
 * own referenced copies and disposes them when it drops them, and every public method locks one
 * shared object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using CydaTra.Stat;
using CydaTra.Logger;


using System.Windows.Ink;

using System.Windows.Controls;
using CydaTra.Utils;

namespace CydaTra
{
	public class TimeBufferingQueue<T> where T : class, IReferencedData
	{
		private const double StatisticsDefaultFps = 30;
		private const double StatisticsWindowMs = 10000;
		private const int StatisticsSkipFirstMs = 1000;
		private const int StatisticsAnalysePortionsCnt = 5;

		private readonly int _maxQueueSize;
		private readonly int _initialBufferingDurationMs;

		private readonly Queue<ReferencedTimedData<T>> _queue = new Queue<ReferencedTimedData<T>>(StatisticsAnalysePortionsCnt);
		private readonly object _objLocker = new object();

		/// <summary>
		/// Default 1000/30 ≈ 33.3 ms, used until the arrival statistic is actual.
		/// </summary>
		private double _avgIntervalMs = 1000 / StatisticsDefaultFps;
		private double _bufferingDurationMs;
		private readonly DoubleByPeriodFlowStatistics _correctionErrorMsStatistic = new DoubleByPeriodFlowStatistics(StatisticsWindowMs, StatisticsDefaultFps, StatisticsAnalysePortionsCnt, StatisticsSkipFirstMs);
		private readonly DateTimeFlowStatistics _fpsStatistic = new DateTimeFlowStatistics(StatisticsWindowMs, StatisticsAnalysePortionsCnt, StatisticsSkipFirstMs);
		/// <summary>
		/// Starts at default(DateTime), so the first Enqueue always exceeds the drift limit and
		/// resynchronises the schedule.
		/// </summary>
		private DateTime _previousDequeueTime;
		private double _needCorrectMs = 0;

		private DateTime _lastDequeueTime;
		private DateTime _lastEnqueueTime;

		public TimeBufferingQueue(DateTime now, int maxQueueSize = 5, int bufferingDurationMs = 100)
		{
			_maxQueueSize = maxQueueSize;
			_initialBufferingDurationMs = bufferingDurationMs;
			
			_lastDequeueTime = now;
			_lastEnqueueTime = now;
			_bufferingDurationMs = DetermineBufferingDuration();
		}

		public void Enqueue(DateTime now, T data)
		{
			lock (_objLocker)
			{

				_fpsStatistic.Add(now);
				bool isStatisticsActual = _fpsStatistic.IsStatisticsActual(5000);
				_avgIntervalMs = isStatisticsActual ? _fpsStatistic.Avg : 1000 / StatisticsDefaultFps;
				_bufferingDurationMs = DetermineBufferingDuration();


				var nowPlusBuffering = now.AddMilliseconds(_bufferingDurationMs);
				DateTime dequeueTime = DetermineDequeueTime(nowPlusBuffering);
				CorrectDequeueTime(nowPlusBuffering, ref dequeueTime);
				_previousDequeueTime = dequeueTime;

				// Until the statistics are actual, items leave at arrival plus buffering, while
				// the smoothed schedule in _previousDequeueTime still advances.
				if (!isStatisticsActual)
					dequeueTime = nowPlusBuffering;

				var newItem = new ReferencedTimedData<T>(dequeueTime, (T)data.CreateReferencedCopy());
				if (_queue.Count == _maxQueueSize)
				{
					using (_queue.Dequeue()) { }
				}

				_lastEnqueueTime = now;
				_queue.Enqueue(newItem);
			}
		}


		public bool HasData(DateTime now)
		{
			lock (_objLocker)
			{
				var countWithSmallerTime = CountWithSmallerTime(now);
				if (countWithSmallerTime > 0)
					return true;

				if (NeedDequeueBecauseTooMuchEnqueues(now))
					return true;

				return false;
			}
		}

		public void Clear()
		{
			lock (_objLocker)
			{
				foreach (var pair in _queue)
					pair.Dispose();

				_queue.Clear();
			}
		}

		public T Dequeue(DateTime now)
		{
			lock (_objLocker)
			{
				var countWithSmallerTime = CountWithSmallerTime(now);

				// Due items ahead of the last due one are discarded and disposed, so each call
				// yields at most one item.
				while (countWithSmallerTime > 1)
				{
					using (_queue.Dequeue())
					{
					}
					countWithSmallerTime--;
				}

				if(countWithSmallerTime > 0 || NeedDequeueBecauseTooMuchEnqueues(now))
				{
					// The queue's own copy is disposed here; the caller owns the new referenced
					// copy.
					using (var dequeued = _queue.Dequeue())
					{
						if(dequeued == null)
							return null;

						_lastDequeueTime = now;
						return (T)dequeued.Value.CreateReferencedCopy();
					}
				}

				return null;
			}
		}

		private double DetermineBufferingDuration()
		{
			// Keeps buffering below the span of a full queue: with 5 slots, 100 ms initial and a
			// 20 ms interval, 85 < 100 gives 75 ms; at 33.3 ms, 141.7 ≥ 100 keeps 100.
			if(_avgIntervalMs*_maxQueueSize*0.85 < _initialBufferingDurationMs)
				return _avgIntervalMs*_maxQueueSize*0.75;
			return _initialBufferingDurationMs;
		}

		private DateTime DetermineDequeueTime(DateTime nowPlusBuffering)
		{
			var dequeueTime = _previousDequeueTime.AddMilliseconds(_avgIntervalMs);
			double timeDiff = (nowPlusBuffering - dequeueTime).Duration().TotalMilliseconds;
			// If the schedule drifts more than the buffering delay from the target, it restarts
			// there and pending corrections are dropped.
			if (timeDiff > _bufferingDurationMs)
			{
				_previousDequeueTime = nowPlusBuffering.AddMilliseconds(-_avgIntervalMs);
				dequeueTime = nowPlusBuffering;
				_correctionErrorMsStatistic.Clear();
				_needCorrectMs = 0;
			}

			return dequeueTime;
		}

		private void CorrectDequeueTime(DateTime nowPlusBuffering, ref DateTime dequeueTime)
		{
			// Tracks how far the previous schedule lies from the new target; a steady average of 2
			// ms or more becomes a correction of opposite sign.
			var diff = (_previousDequeueTime - nowPlusBuffering).TotalMilliseconds;
			_correctionErrorMsStatistic.Add(diff);
			if (_correctionErrorMsStatistic.IsStatisticsActual(5000) && Math.Abs(_correctionErrorMsStatistic.Avg) >= 2.0)
			{
				_needCorrectMs = -_correctionErrorMsStatistic.Avg;
				_correctionErrorMsStatistic.Clear();
			}
			double absCorrectMs = Math.Abs(_needCorrectMs);
			if (absCorrectMs < 2.0)
				return;

			// Each step is 10% of the interval, at least 2 ms and at most the remainder: needing 7
			// ms at 33.3 ms gives 3.33, 3.33, then 0.34, which is ignored.
			var correctMsMin = Math.Min(_avgIntervalMs * 0.1, absCorrectMs);
			correctMsMin = Math.Max(correctMsMin, 2);
			correctMsMin *= Math.Sign(_needCorrectMs);
			dequeueTime = dequeueTime.AddMilliseconds(correctMsMin);
			_needCorrectMs -= correctMsMin;
		}

		private int CountWithSmallerTime(DateTime now)
		{
			return _queue.Count(pair => pair.Time <= now);
		}

		private bool NeedDequeueBecauseTooMuchEnqueues(DateTime now)
		{
			// Forces a release when items arrived since the last dequeue but none was taken for
			// longer than the buffering delay.
			if(_queue.Any() && _lastEnqueueTime > _lastDequeueTime)
			{
				if ((now - _lastDequeueTime).Duration().TotalMilliseconds > (_bufferingDurationMs))
					return true;
			}
			return false;
		}
	}
}
