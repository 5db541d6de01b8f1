using System;
using System.Runtime.CompilerServices;
using Gardalor.Config;

namespace App.Archiving;

/// <summary>
/// Read-only identity and state of a device.
/// </summary>
public interface IDeviceIdentity
{
	[System.Runtime.CompilerServices.SpecialName]
	Guid Id();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	Guid GroupId();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsLocked();

	/// <summary>
	/// These two are plain methods, unlike the accessors above.
	/// </summary>
	int ChannelCount();

	int StreamCount();
}
