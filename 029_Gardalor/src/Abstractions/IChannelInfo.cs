namespace Abstractions
{
	/// <summary>
	/// A channel as the server's helpers read it (the video server hands its SecChannels to the
	/// thermal-channel checks through it).
	/// </summary>
	public interface IChannelInfo
	{
	}
}

namespace Gardalor.Config
{
	public partial class SecChannel : Abstractions.IChannelInfo
	{
	}
}
