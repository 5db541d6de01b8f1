/*
 * Answers per-device questions, each keyed by the device's Guid. The Has, Is and Supports members
 * return yes or no for a capability or state. The Get members return display name, host, stream
 * URL, formats, groups, calibration and storage data. GetDeviceParameters nests results first by
 * stream type, then by format. GetConnectionType may return null when it yields no connection
 * type.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using DeviceTypes;

namespace App.Archiving;

public interface IDeviceRegistry
{
	bool HasVideo(Guid deviceId);

	bool HasAudio(Guid deviceId);

	bool HasPtz(Guid deviceId);

	bool HasMotionDetection(Guid deviceId);

	bool HasOnvif(Guid deviceId);

	bool SupportsStream(Guid deviceId, StreamTypes streamType);

	bool SupportsFormat(Guid deviceId, StreamTypes streamType, VideoStreamFormats format);

	bool IsOnline(Guid deviceId);

	bool IsRecordingEnabled(Guid deviceId);

	bool IsAvailable(Guid deviceId);

	bool HasPanoramic(Guid deviceId);

	bool IsConfigured(Guid deviceId);

	bool IsStreamingEnabled(Guid deviceId);

	bool HasAudioInput(Guid deviceId);

	bool IsDeleted(Guid deviceId);

	bool IsMaster(Guid deviceId);

	bool IsVirtual(Guid deviceId);

	bool IsPaired(Guid deviceId);

	string GetDisplayName(Guid deviceId);

	string GetHost(Guid deviceId);

	string GetStreamUrl(Guid deviceId, VideoStreamFormats format);

	List<VideoStreamFormats> GetFormats(Guid deviceId, StreamTypes streamType);

	List<DeviceGroup> GetGroups(Guid deviceId);

	Dictionary<StreamTypes, Dictionary<VideoStreamFormats, DeviceParameters>> GetDeviceParameters(Guid deviceId);

	NetworkConnectionTypes? GetConnectionType(Guid deviceId, VideoStreamFormats format);

	PanoramicMode[] GetPanoramicModes(Guid deviceId);

	/// <summary>
	/// Unlike the other queries, this also takes the camera's settings along with the device id.
	/// </summary>
	Dictionary<int, ExternalNetworkPortInfo> GetPortInfo(Guid deviceId, ICameraSettings settings);

	double[] GetCalibration(Guid deviceId);

	DeviceStorageType GetStorageType(Guid deviceId);

	bool HasStorage(Guid deviceId);

	StorageItem[] GetStorageItems(Guid deviceId);
}
