/*
 * Stores a named common configuration and locates the archive server.
 */
using System.Runtime.CompilerServices;
using Gardalor.Config;
using DeviceTypes;

namespace App.Archiving;

public interface IConfigStore : ISystemInfoProvider, IArchiveServerLocator
{
	void SaveConfig(string name, CommonConfig config);
}
