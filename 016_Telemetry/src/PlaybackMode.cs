namespace Telemetry
{
	public enum PlaybackMode
	{
		Live,
		Archive
	}
}
