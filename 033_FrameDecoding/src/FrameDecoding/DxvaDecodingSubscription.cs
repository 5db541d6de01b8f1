/*
 * A decoder session identified by a Guid that passes IsSupported to an ISubscriptionChecker. It
 * keeps two handler lists: updated handlers, run by NotifyUpdated, and disposed handlers, run by
 * Dispose with the subscription as argument. Handlers are added and removed with compare-and-swap
 * loops, so concurrent registrations do not overwrite each other.
 */
using Contracts;
using System;
using System.Threading;

namespace FrameDecoding
{
    class DxvaDecodingSubscription : IDecoderSession, IDisposable
    {
        private Action<DxvaDecodingSubscription> disposedHandlers;
        private readonly Guid subscriptionId;
        private Action updatedHandlers;
        private readonly ISubscriptionChecker subscriptionChecker;

        /// <summary>
        /// Retries until CompareExchange finds the field unchanged since it was read. If another
        /// thread replaced the field meanwhile, the combine is redone on the newer list.
        /// </summary>
        public void AddDisposed(Action<DxvaDecodingSubscription> value)
        {
            Action<DxvaDecodingSubscription> action = this.disposedHandlers;
            Action<DxvaDecodingSubscription> action2;
            do
            {
                action2 = action;
                Action<DxvaDecodingSubscription> value2 = (Action<DxvaDecodingSubscription>)Delegate.Combine(action2, value);
                action = Interlocked.CompareExchange<Action<DxvaDecodingSubscription>>(ref this.disposedHandlers, value2, action2);
            }
            while (action != action2);
        }

        /// <summary>
        /// Same loop as AddDisposed but with Delegate.Remove. Removing a handler that is not in the
        /// list leaves the list unchanged.
        /// </summary>
        public void RemoveDisposed(Action<DxvaDecodingSubscription> value)
        {
            Action<DxvaDecodingSubscription> action = this.disposedHandlers;
            Action<DxvaDecodingSubscription> action2;
            do
            {
                action2 = action;
                Action<DxvaDecodingSubscription> value2 = (Action<DxvaDecodingSubscription>)Delegate.Remove(action2, value);
                action = Interlocked.CompareExchange<Action<DxvaDecodingSubscription>>(ref this.disposedHandlers, value2, action2);
            }
            while (action != action2);
        }

        public Guid GetSubscriptionId()
        {
            return this.subscriptionId;
        }

        public void AddUpdated(Action value)
        {
            Action action = this.updatedHandlers;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)Delegate.Combine(action2, value);
                action = Interlocked.CompareExchange<Action>(ref this.updatedHandlers, value2, action2);
            }
            while (action != action2);
        }

        public void RemoveUpdated(Action value)
        {
            Action action = this.updatedHandlers;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)Delegate.Remove(action2, value);
                action = Interlocked.CompareExchange<Action>(ref this.updatedHandlers, value2, action2);
            }
            while (action != action2);
        }

        public DxvaDecodingSubscription(Guid id, ISubscriptionChecker dxvaDecodingChecker)
        {
            if (dxvaDecodingChecker == null)
            {
                throw new ArgumentNullException("dxvaDecodingChecker");
            }
            this.subscriptionId = id;
            this.subscriptionChecker = dxvaDecodingChecker;
        }

        public bool IsSupported(FrameInfo frameInfo)
        {
            return this.subscriptionChecker.IsSubscribed(this.GetSubscriptionId(), frameInfo);
        }

        /// <summary>
        /// The field is copied to a local first, so a concurrent RemoveUpdated or Dispose that
        /// nulls it between the check and the call cannot cause a null invocation.
        /// </summary>
        public void NotifyUpdated()
        {
            Action action = this.updatedHandlers;
            if (action == null)
            {
                return;
            }
            action();
        }

        /// <summary>
        /// Updated handlers are dropped before the disposed handlers run, so a NotifyUpdated raised
        /// from inside a disposed handler does nothing. The disposed list is then cleared, so a
        /// second Dispose invokes nothing.
        /// </summary>
        public void Dispose()
        {
            this.updatedHandlers = null;
            Action<DxvaDecodingSubscription> action = this.disposedHandlers;
            if (action != null)
            {
                action(this);
            }
            this.disposedHandlers = null;
        }
    }
}
