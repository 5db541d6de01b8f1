namespace Gardalor
{
	/// <summary>
	/// State of the video server as clients see it.
	/// </summary>
	public enum ServerStates
	{
		Starting = 0,
		Active = 1,
		ShuttingDown = 2,
		Ok = 3,
		LicenseError = 4,
		IncorrectConfig = 5,
		ArchiveError = 6,
		WatchDog = 7
	}
}
