/*
 * Describes one camera's settings: its identity and PTZ state, login, host and path, ONVIF data,
 * orientation flags, optional feature switches, and external port map. Methods derive connection
 * parameters, sub-streams, width, height and bitrate. DeviceId can only be set, and Password can
 * only be read.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving;

/// <summary>
/// Settings for one camera. Each property reads and writes one value.
/// </summary>
public interface ICameraSettings
{
	IDeviceIdentity Identity { get; }

	IPtzSettings PtzState { get; }

	Guid DeviceId { set; }

	int ZoneId { get; set; }

	bool IsFlipped { get; set; }

	bool IsMirrored { get; set; }

	string Username { get; set; }

	string Password { get; }

	string Hostname { get; set; }

	string Path { get; set; }

	OnvifSettings Onvif { get; set; }

	bool? IsAudioEnabled { get; set; }

	bool? IsPtzEnabled { get; set; }

	bool? IsAnalyticsEnabled { get; set; }

	bool? IsRecordingAllowed { get; set; }

	bool? TourEnabled { get; set; }

	Dictionary<int, ExternalNetworkPortInfo> PortInfos { get; set; }

	ConnectionParameters GetConnectionParameters();

	SubStreamParameters[] GetSubStreams();

	int GetWidth();

	int GetHeight();

	int GetBitrate();
}
