using System;
using System.Runtime.CompilerServices;
using Gardalor.Config;

namespace App.Archiving;

/// <summary>
/// Read-only identity and state of a device.
/// </summary>
public interface IDeviceIdentity
{
	Guid Id { get; }

	bool IsEnabled { get; }

	Guid GroupId { get; }

	bool IsLocked { get; }

	/// <summary>
	/// These two are plain methods, unlike the properties above.
	/// </summary>
	int ChannelCount();

	int StreamCount();
}
