/*
 * Reports whether more than msDuration ms have passed since lastTicks; a negative tick difference
 * also counts as over.
 */
using System;

namespace CydaTra
{
	public class Common
	{

		public static bool IsTimeOver(int lastTicks, double msDuration)
		{
			int curTicks = Environment.TickCount;
			int diff = curTicks - lastTicks;
			return (diff > msDuration || diff < 0);
		}
	}
}
