namespace Imaging
{
	/// <summary>
	/// Debug lines: written to the gateway's log only when debug logging is on.
	/// </summary>
	public static class DebugLog
	{
		public static void Write(string name, params string[] values)
		{
			if (!Log.IsDebugEnabled())
				return;
			Log.Write(values == null || values.Length == 0 ? name : name + ": " + string.Join(", ", values));
		}
	}
}
