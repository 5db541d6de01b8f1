/*
 * Creates a FrameDecodingChannel for each subscriber and keeps a count of live channels. Each
 * channel's Stopped event lowers the count and signals a wake-up event. Dispose waits for the
 * count to reach zero, pumping dispatcher events between waits of up to 100 ms. After about 5
 * seconds it logs a warning and returns with channels still running.
 */
using System;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.DecodingSystem;
using Gardalor.IpDevices;
using Gardalor.Util;
using Contracts;

namespace FrameDecoding
{
	internal class DecodingSystemTracker : ISubscriberFactory, IDisposable
	{
		private readonly AutoResetEvent _channelStopped = new AutoResetEvent(false);

		private int _activeChannels;

		public IFrameQueueWriter CreateSubscriber(ChannelStreamTypes streamType, Guid channelId, int streamNumber, RotationModes rotation, DecoderSubscriber subscriber)
		{
			FrameDecodingChannel channel = new FrameDecodingChannel(streamType, channelId, streamNumber, rotation);
			// The count is raised before the Stopped handler is attached. Interlocked keeps it
			// correct when creation and Stopped handlers run at the same time.
			Interlocked.Increment(ref _activeChannels);
			channel.Stopped += OnChannelStopped;
			return channel;
		}

		public void Dispose()
		{
			int v = Environment.TickCount;
			while (_activeChannels != 0)
			{
				// The timeout is measured from the tick captured when Dispose started.
				if (ClientActivityChecker.HasElapsed(v, 5000d))
				{
					ErrorReporter.LogWarning("Did not wait for the completion of all decoding systems through the shared memory");
					break;
				}
				DispatcherHelper.DoEvents();
				// The 100 ms timeout lets the elapsed check and the event pumping repeat even when
				// no channel signals.
				this._channelStopped.WaitOne(100);
			}
		}

		private void OnChannelStopped(object sender, EventArgs e)
		{
			Interlocked.Decrement(ref _activeChannels);
			this._channelStopped.Set();
		}
	}
}
