/*
 * Provides the shared base for discovery clients that report found devices through a handler list.
 * Subclasses override StartDiscovery and StopDiscovery and call RaiseDeviceFound for each
 * response. That call stamps the response with the subclass's ServiceName and concrete type before
 * any handler runs. Handlers are added and removed without locks, so registration can happen from
 * several threads.
 */
using System;
using System.Threading;

namespace Mp4Boxes
{
    public abstract class DiscoverableDeviceBase : IDiscoveryClient
    {
        private EventHandler<DeviceFoundEventArgs> deviceFound;

        public abstract string ServiceName { get; }

        public virtual void StartDiscovery()
        {
        }

        public virtual void StopDiscovery()
        {
        }

        public void AddDeviceFoundHandler(EventHandler<DeviceFoundEventArgs> value)
        {
            // The loop retries until CompareExchange finds the field unchanged since it was read;
            // if another thread changed it first, the combine is redone on that newer list.
            var initial = this.deviceFound;
            EventHandler<DeviceFoundEventArgs> original;
            do
            {
                original = initial;
                var computed = original + value;
                initial = Interlocked.CompareExchange(ref this.deviceFound, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        public void RemoveDeviceFoundHandler(EventHandler<DeviceFoundEventArgs> value)
        {
            var initial = this.deviceFound;
            EventHandler<DeviceFoundEventArgs> original;
            do
            {
                original = initial;
                var computed = original - value;
                initial = Interlocked.CompareExchange(ref this.deviceFound, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        /// <summary>
        /// A null response is dropped without raising anything.
        /// </summary>
        protected void RaiseDeviceFound(IDiscoveryResponse response)
        {
            if (response == null)
            {
                return;
            }

            response.SetServiceName(ServiceName);
            response.SetFinderType(GetType());
            // The handler list is read once here, so a concurrent remove cannot make this call hit
            // a null field.
            this.deviceFound?.Invoke(this, new DeviceFoundEventArgs(response));
        }
    }

    public class EmptyDiscoveryPayload
    {
    }
}
