/*
 * Decides whether a PTZ command can run on a device with the given capabilities. A table of
 * predicates pairs each command type with the capability it needs, and a command counts as
 * supported when any predicate matches.
 */
using System.Linq;
using AnalystConfiguration;
using Gardalor.IpDevices.Commands;
using Gardalor.IpDevices.PTZ;
// ReSharper disable All
namespace AnalystConfiguration
{
	static class PtzCommandSupport
	{
		/// <summary>
		/// Each is test also matches subclasses, so a command derived from a listed type follows
		/// that type's rule. A command type absent from the table is never supported. Step moves
		/// and continuous moves need at least one direction other than None.
		/// </summary>
		private static readonly PtzSupportPredicate[] _commandDelegates =
		{
			(command, ptzCapabilities) => command is GoHomePtzCommand && ptzCapabilities.HomePositionSupports,
			(command, ptzCapabilities) => command is MovePtzCommand && ptzCapabilities.SupportedStepMoveDirections != PtzCommandDirection.None,
			(command, ptzCapabilities) => command is ZoomPtzCommand && ptzCapabilities.ZoomSupports,
			(command, ptzCapabilities) => command is StartMovePtzCommand && ptzCapabilities.SupportedContiniousMoveDirections != PtzCommandDirection.None,
			(command, ptzCapabilities) => command is StartZoomPtzCommand && ptzCapabilities.ContiniousZoomSupports,
			(command, ptzCapabilities) => command is MoveToPtzCommand && ptzCapabilities.MoveToSupports,
            (command, ptzCapabilities) => command is ShowRectPtzCommand && ptzCapabilities.AreaZoomSupports,
			(command, ptzCapabilities) => command is SetAutoFoucsPtzCommand && ptzCapabilities.AutoFocusSupports,
			(command, ptzCapabilities) => command is StartChangeFocusPtzCommand && ptzCapabilities.ContiniousFocusSupports
		};

		public static bool IsCommandSupported(PtzCommand command, PtzCapabilities ptzCapabilities)
		{
			return _commandDelegates.Any(isSupported => isSupported(command, ptzCapabilities));
		}

		private delegate bool PtzSupportPredicate(PtzCommand command, PtzCapabilities ptzCapabilities);
	}
}
