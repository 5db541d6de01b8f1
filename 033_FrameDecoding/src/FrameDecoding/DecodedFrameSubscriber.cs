/*
 * Splits the callbacks from a decoded-frame distributor into two handler lists. Frames of type
 * DecodedFrame2 go to the frame handlers, and calls that carry a null frame go to the status
 * handlers. The constructor registers OnDecoded with the distributor, so delivery can begin as
 * soon as the object exists. Dispose clears both lists, unregisters, and then disposes the
 * distributor, so the subscriber owns it.
 */
using System;
using Gardalor.DecodingSystem;
using Contracts;

namespace FrameDecoding
{
	internal class DecodedFrameSubscriber : DisposableEventHost, IFrameSubscriber, IDisposable
	{
		private event Action<DecodedFrame2> FrameReceived;

		private event Action<DecodedFrameStatus> StatusReceived;

		public void AddFrameHandler(Action<DecodedFrame2> handler)
		{
			this.FrameReceived += handler;
		}

		public void RemoveFrameHandler(Action<DecodedFrame2> handler)
		{
			this.FrameReceived -= handler;
		}

		public void AddStatusHandler(Action<DecodedFrameStatus> handler)
		{
			this.StatusReceived += handler;
		}

		public void RemoveStatusHandler(Action<DecodedFrameStatus> handler)
		{
			this.StatusReceived -= handler;
		}

		public Guid Id()
		{
			return this.id;
		}

		public DecodedFrameSubscriber(DecodedAsyncDistributor decodedAsyncDistributor, Guid id)
		{
			if (decodedAsyncDistributor == null)
			{
				throw new ArgumentNullException("decodedAsyncDistributor");
			}
			this.distributor = decodedAsyncDistributor;
			this.id = id;
			this.distributor.Subscribe(new Action<DecodedFrameStatus, DecodedFrame>(this.OnDecoded));
		}

		private void OnDecoded(DecodedFrameStatus status, DecodedFrame frame)
		{
			this.HandleDecoded(status, frame);
		}

		private void HandleDecoded(DecodedFrameStatus status, DecodedFrame frame)
		{
			// A null frame means the call carries only a status. A frame of any type other than
			// DecodedFrame2 reaches no handler.
			bool flag = frame == null;
			if (flag)
			{
				// Reading the event into a local before the null check stops a concurrent remove
				// from emptying it between the check and the call.
				Action<DecodedFrameStatus> statusHandler = this.StatusReceived;
				if (statusHandler != null)
				{
					statusHandler(status);
				}
			}
			else
			{
				DecodedFrame2 decodedFrame = frame as DecodedFrame2;
				bool flag2 = decodedFrame == null;
				if (!flag2)
				{
					Action<DecodedFrame2> frameHandler = this.FrameReceived;
					if (frameHandler != null)
					{
						frameHandler(decodedFrame);
					}
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			this.FrameReceived = null;
			this.StatusReceived = null;
			// A new delegate over the same instance and method compares equal to the one added in
			// the constructor, so this removes that registration.
			this.distributor.Unsubscribe(new Action<DecodedFrameStatus, DecodedFrame>(this.OnDecoded));
			((IDisposable)this.distributor).Dispose();
		}

		private readonly DecodedAsyncDistributor distributor;

		private readonly Guid id;
	}
}
