using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving;

/// <summary>
/// Settings for one camera. Each method pair reads and writes one value, much like a property.
/// </summary>
public interface ICameraSettings
{
	/// <summary>
	/// Read only; there is no setter for the identity.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IDeviceIdentity Identity();

	/// <summary>
	/// Read only; PTZ values are changed through the returned object.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IPtzSettings PtzState();

	/// <summary>
	/// Write only; the id is read back through Identity.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void DeviceId(Guid value);

	[System.Runtime.CompilerServices.SpecialName]
	int ZoneId();

	[System.Runtime.CompilerServices.SpecialName]
	void ZoneId(int value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsFlipped();

	[System.Runtime.CompilerServices.SpecialName]
	void IsFlipped(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsMirrored();

	[System.Runtime.CompilerServices.SpecialName]
	void IsMirrored(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	string Username();

	[System.Runtime.CompilerServices.SpecialName]
	void Username(string value);

	/// <summary>
	/// Read only; this interface gives no way to set the password.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	string Password();

	[System.Runtime.CompilerServices.SpecialName]
	string Hostname();

	[System.Runtime.CompilerServices.SpecialName]
	void Hostname(string value);

	[System.Runtime.CompilerServices.SpecialName]
	string Path();

	[System.Runtime.CompilerServices.SpecialName]
	void Path(string value);

	[System.Runtime.CompilerServices.SpecialName]
	OnvifSettings Onvif();

	[System.Runtime.CompilerServices.SpecialName]
	void Onvif(OnvifSettings value);

	/// <summary>
	/// Null is allowed here as a separate state, apart from true and false.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool? IsAudioEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void IsAudioEnabled(bool? value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? IsPtzEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void IsPtzEnabled(bool? value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? IsAnalyticsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void IsAnalyticsEnabled(bool? value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? IsRecordingAllowed();

	[System.Runtime.CompilerServices.SpecialName]
	void IsRecordingAllowed(bool? value);

	[System.Runtime.CompilerServices.SpecialName]
	bool? TourEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void TourEnabled(bool? value);

	/// <summary>
	/// Keyed by int; the key's meaning is set by whoever fills the map.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Dictionary<int, ExternalNetworkPortInfo> PortInfos();

	[System.Runtime.CompilerServices.SpecialName]
	void PortInfos(Dictionary<int, ExternalNetworkPortInfo> value);

	/// <summary>
	/// Values derived from the settings above.
	/// </summary>
	ConnectionParameters GetConnectionParameters();

	SubStreamParameters[] GetSubStreams();

	int GetWidth();

	int GetHeight();

	int GetBitrate();
}
