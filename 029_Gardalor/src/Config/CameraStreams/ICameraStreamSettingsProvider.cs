using System;
using System.Collections.Generic;

namespace Gardalor.Config.CameraStreams
{
	/// <summary>
	/// The roles and ports of the cameras' streams: which enabled streams serve a role, and the
	/// multicast port the server sends a stream type on.
	/// </summary>
	public interface ICameraStreamSettingsProvider
	{
		List<StreamTypes> GetAllStreamTypesByRole(Guid cameraId, CameraStreamRole role);
		StreamTypes GetAnyStreamTypeByRole(Guid cameraId, CameraStreamRole role);
		IEnumerable<StreamTypes> GetEnabledStreamTypes(Guid cameraId);
		int GetMulticastPort(StreamTypes streamType);
	}
}
