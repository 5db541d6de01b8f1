/*
 * Stands in for a substream that has no real connection: it always reports it can stream, has
 * nothing to clean up, and idles until cancelled.
 */
using Gardalor.RealTimeFrameProviding;
using AppServices;
using System.Threading;

namespace App.Archiving
{
	public class FakeMulticastSubstream : StreamProviderBase
	{
		public FakeMulticastSubstream(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
			: base(connectionParameters, subStreamParameters)
		{
		}

		protected override bool CanStream()
		{
			return true;
		}

		protected override void Cleanup()
		{
			return;
		}

		protected override void RunUntilCancelled(CancellationToken ct)
		{
			while (!ct.IsCancellationRequested)
			{
				// The token is checked every 100 ms, so cancellation is noticed within about that
				// delay.
				Thread.Sleep(100);
			}
		}

		protected override string GetStatusMessage()
		{
			return "MulticastFakeSubstream has no real connection.";
		}
	}
}
