using System;

namespace AppServices
{
	/// <summary>
	/// Interval checks on Environment.TickCount (milliseconds, wrapping) and on DateTime.
	/// </summary>
	public static class TimeHelper
	{
		/// <summary>True when intervalMs have passed since startTicks.</summary>
		public static bool IsElapsed(int startTicks, double intervalMs)
		{
			return unchecked((uint)(Environment.TickCount - startTicks)) >= intervalMs;
		}

		/// <summary>
		/// True when intervalMs have passed since lastTicks; lastTicks is then set to now.
		/// </summary>
		public static bool xHYMlHla6A(ref int lastTicks, double intervalMs)
		{
			if (!IsElapsed(lastTicks, intervalMs))
				return false;
			lastTicks = Environment.TickCount;
			return true;
		}

		/// <summary>
		/// True when intervalMs have passed from last to now; last is then set to now. A last time
		/// in the future (clock set back) is set to now without counting as elapsed.
		/// </summary>
		/// <summary>The earlier of two times; a missing one does not count (both missing: null).</summary>
		public static DateTime? Min(DateTime? first, DateTime? second)
		{
			if (first == null)
				return second;
			if (second == null)
				return first;
			return first < second ? first : second;
		}

		public static bool tTdMqqbWrb(DateTime now, ref DateTime last, double intervalMs)
		{
			if (last > now)
			{
				last = now;
				return false;
			}
			if ((now - last).TotalMilliseconds < intervalMs)
				return false;
			last = now;
			return true;
		}
	}
}
