using Gardalor.Frames.Sound;

namespace Gardalor.IpDevices
{
	/// <summary>
	/// A camera service that plays sound sent to the camera (its output sound stream): a client's sound
	/// reaches the camera through the channel's SendSound.
	/// </summary>
	public interface ICameraSoundOutput
	{
		/// <summary>Sends one encoded sound frame to the camera's speaker; dropped when the camera has no sound output.</summary>
		void SendSound(RawSoundFrame frame);
	}
}
