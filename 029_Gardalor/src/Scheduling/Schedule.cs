namespace Scheduling
{
	/// <summary>
	/// When a timer fires again: once, or every interval.
	/// </summary>
	public class Schedule
	{
		public Schedule(bool repeating)
		{
			IsRepeating = repeating;
		}

		public bool IsRepeating { get; }
	}
}
