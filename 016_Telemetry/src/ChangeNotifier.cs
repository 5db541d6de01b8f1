/*
 * Base class declaring only the ChangedHandler delegate, which passes a sender and optional data.
 */
using System.Runtime.CompilerServices;

namespace Telemetry
{
	public class ChangeNotifier
	{
		public delegate void ChangedHandler(ChangeNotifier Sender, object? Data);
	}
}
