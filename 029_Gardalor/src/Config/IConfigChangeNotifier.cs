using System;

namespace Gardalor.Config
{
	/// <summary>
	/// Tells when the settings of this server were read anew or changed.
	/// </summary>
	public interface IConfigChangeNotifier
	{
		event Action ConfigOnServerChangedCritical;

		event Action ConfigOnServerChanged;

		bool ConfigExists { get; }
	}
}
