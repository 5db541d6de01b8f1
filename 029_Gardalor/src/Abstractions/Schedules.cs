using Scheduling;

namespace Abstractions
{
	public static class Schedules
	{
		public static Schedule Repeating()
		{
			return new Schedule(true);
		}

		public static Schedule Once()
		{
			return new Schedule(false);
		}
	}
}
