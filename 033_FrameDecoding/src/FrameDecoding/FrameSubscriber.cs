/*
 * Wraps a DecodedAsyncDistributor as a typed frame subscriber. It subscribes in the constructor
 * and passes on each decoded frame as FrameReceived when the frame is null or a TFrame. It raises
 * Closed on an ODUSeqBroken status, at most once every 5 seconds. Dispose clears both events,
 * unsubscribes, and disposes the distributor, which this class owns.
 */
using System;
using Gardalor.DecodingSystem;
using Contracts;

namespace FrameDecoding
{
	internal sealed class FrameSubscriber<TFrame> : DisposableEventHost, IFrameSubscriber<TFrame> where TFrame : IFrameClone
	{
		private readonly DecodedAsyncDistributor _distributor;

		/// <summary>
		/// Starting at the creation tick means no Closed event is raised in the first 5 seconds.
		/// </summary>
		private int _lastClosedTick = Environment.TickCount;

		public event Action<DecodedFrameStatus, TFrame> FrameReceived;

		public event Action Closed;

		public Guid SubscriberId { get; }

		public FrameSubscriber(DecodedAsyncDistributor decodedAsyncDistributor, Guid subscriberId)
		{
			if (decodedAsyncDistributor == null)
			{
				throw new ArgumentNullException("decodedAsyncDistributor");
			}
			_distributor = decodedAsyncDistributor;
			SubscriberId = subscriberId;
			_distributor.Subscribe(new Action<DecodedFrameStatus, DecodedFrame>(OnFrameDecoded));
		}

		private void OnFrameDecoded(DecodedFrameStatus status, DecodedFrame frame)
		{
			RaiseFrameReceived(status, frame);
			// Example: an ODUSeqBroken status 3 s after creation only forwards the frame. One at 6
			// s also raises Closed and restarts the 5-second window.
			if (status != DecodedFrameStatus.ODUSeqBroken || !ClientActivityChecker.HasElapsed(_lastClosedTick, 5000d))
			{
				return;
			}
			_lastClosedTick = Environment.TickCount;
			RaiseClosed();
		}

		private void RaiseFrameReceived(DecodedFrameStatus status, DecodedFrame frame)
		{
			// Frames of any other type are dropped without notice. A null frame is passed on as
			// null.
			if ((frame == null) | (frame is TFrame))
			{
				TFrame arg = (TFrame)(object)frame;
				FrameReceived?.Invoke(status, arg);
			}
		}

		private void RaiseClosed()
		{
			Closed?.Invoke();
		}

		public override void Dispose()
		{
			base.Dispose();
			FrameReceived = null;
			Closed = null;
			// A new delegate over the same method and target compares equal to the one given to
			// Subscribe, so it removes that subscription.
			_distributor.Unsubscribe(new Action<DecodedFrameStatus, DecodedFrame>(OnFrameDecoded));
			((IDisposable)_distributor).Dispose();
		}
	}
}
