/*
 * Holds one camera's PTZ and image settings: panoramic mode, focus, zoom, exposure, white balance,
 * washer, wiper, tours and built-in analytics. Read-only methods report preset and channel counts,
 * pan and tilt angles, brightness and contrast.
 */
using System.Collections.Generic;
using Gardalor.CameraAnalytics.Settings;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Tour;

namespace App.Archiving;

/// <summary>
/// PTZ and image settings. Each property reads and writes one value.
/// </summary>
public interface IPtzSettings
{
	PanoramicMode PanoramicMode { get; set; }

	bool? AutoFocusEnabled { get; set; }

	int ZoomLevel { get; set; }

	bool? AutoExposureEnabled { get; set; }

	bool? AutoWhiteBalanceEnabled { get; set; }

	WasherParameters WasherSettings { get; set; }

	bool? WiperEnabled { get; set; }

	List<PtzTour> Tours { get; set; }

	bool? TourEnabled { get; set; }

	int PresetCount();

	int TiltAngle();

	int PanAngle();

	int Brightness();

	int Contrast();

	CameraBuiltInAnalystSettingsHolder AnalystSettings { get; set; }

	int ChannelCount();
}
