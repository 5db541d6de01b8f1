namespace AppServices
{
	/// <summary>
	/// The hardware id of this machine, set once the server has read it.
	/// </summary>
	public static class HardwareIdHolder
	{
		private static volatile string _hardwareId;

		public static void SetHardwareId(string hardwareId)
		{
			_hardwareId = hardwareId;
		}

		public static string GetHardwareId()
		{
			return _hardwareId;
		}
	}
}
