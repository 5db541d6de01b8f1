using System.Collections.Generic;
using Gardalor.CameraAnalytics.Settings;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Tour;

namespace App.Archiving;

/// <summary>
/// PTZ and image settings. Each method pair reads and writes one value.
/// </summary>
public interface IPtzSettings
{
	[System.Runtime.CompilerServices.SpecialName]
	PanoramicMode PanoramicMode();

	[System.Runtime.CompilerServices.SpecialName]
	void PanoramicMode(PanoramicMode value);

	/// <summary>
	/// Null is a separate state for every bool? toggle in this interface.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool? AutoFocusEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void AutoFocusEnabled(bool? value);

	[System.Runtime.CompilerServices.SpecialName]
	int ZoomLevel();

	[System.Runtime.CompilerServices.SpecialName]
	void ZoomLevel(int value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? AutoExposureEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void AutoExposureEnabled(bool? value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? AutoWhiteBalanceEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void AutoWhiteBalanceEnabled(bool? value);

	[System.Runtime.CompilerServices.SpecialName]
	WasherParameters WasherSettings();

	[System.Runtime.CompilerServices.SpecialName]
	void WasherSettings(WasherParameters value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? WiperEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void WiperEnabled(bool? value);

	/// <summary>
	/// Replaces the whole tour list; the returned list may be the live one.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	List<PtzTour> Tours();

	[System.Runtime.CompilerServices.SpecialName]
	void Tours(List<PtzTour> value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? TourEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void TourEnabled(bool? value);

	/// <summary>
	/// These values are read only and have no setters.
	/// </summary>
	int PresetCount();

	int TiltAngle();

	int PanAngle();

	int Brightness();

	int Contrast();

	/// <summary>
	/// Built-in analytics settings are reached from here too, apart from camera settings.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	CameraBuiltInAnalystSettingsHolder AnalystSettings();

	[System.Runtime.CompilerServices.SpecialName]
	void AnalystSettings(CameraBuiltInAnalystSettingsHolder value);

	int ChannelCount();
}
