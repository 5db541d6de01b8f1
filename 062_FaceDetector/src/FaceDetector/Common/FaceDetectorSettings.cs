/*
 * Stores one face-detection mode, fixed at construction: given directly, copied from other
 * settings, or cast from a camera descriptor's integer legacy mode. The default mode is Basic.
 */
using System;
using PluginFramework;
using ChannelDescriptor = Gardalor.Common.ICameraSettings;

namespace FaceDetector.Common
{
	[Serializable]
	[Settings]
	public sealed class FaceDetectorSettings
	{
		private readonly FdModes _mode;
		public FdModes Mode => _mode;

		public FaceDetectorSettings(FdModes mode)
		{
			_mode = mode;
		}

		public FaceDetectorSettings(FaceDetectorSettings oldSettings)
		{
			_mode = oldSettings._mode;
		}

		public FaceDetectorSettings(ChannelDescriptor channelDescription)
		{
			// The cast is unchecked, so an integer outside 0–4 is kept as an unnamed FdModes
			// value.
			_mode = (FdModes)channelDescription.LegacyFaceDetectorMode;
		}

		public static FaceDetectorSettings GetDefaultSettings()
		{
			return new FaceDetectorSettings(FdModes.Basic);
		}
	}
}
