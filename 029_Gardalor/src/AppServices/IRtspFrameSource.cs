namespace AppServices
{
	/// <summary>The frame source of the RTSP server (resolved by the server; no member is called there).</summary>
	public interface IRtspFrameSource
	{
	}
}
