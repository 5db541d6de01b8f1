/*
 * Binds a typed controller to one stream of a streaming channel and keeps it applied across
 * reconnects. Initialize chooses the stream type, makes sure the stream exists and is connected,
 * subscribes to its Connected and Disconnected events, and runs the first initialization. Each
 * connection hands the stream object to the subclass through ApplyController and then
 * StartController. Each disconnection clears the shared isInitialized flag and calls
 * ReleaseController, so the next connection initializes again.
 */
using System;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.IpDevices;

namespace Mp4Boxes
{
    internal abstract class CameraControllerBase<TController> where TController : class
    {
        private readonly StreamingChannel channel;
        private ChannelStreamTypes controllerStreamType;
        private volatile bool isInitialized;

        protected CameraControllerBase(StreamingChannel channel)
        {
            this.channel = channel;
        }

        protected abstract void ApplyController(TController controller);
        protected abstract void StartController();
        public abstract void ReleaseController();

        public void Initialize()
        {
            // FirstOrDefault returns default(KeyValuePair) when no entry matches, and its Value is
            // null, which is what the check below detects.
            var streamType = channel.ChannelTypeMap.FirstOrDefault(IsControllerStreamType<TController>);
            if (streamType.Value == null)
            {
                throw new NotImplementedException("The controller for this camera is not implemented");
            }
            controllerStreamType = streamType.Key;
            if (!channel.IsStreamActive(controllerStreamType))
            {
                channel.EnsureStream(controllerStreamType);
            }

            var controller = channel.GetStream(controllerStreamType);
            if (!controller.IsConnected)
            {
                var initEvent = new AutoResetEvent(false);

                void Handler(object sender, EventArgs e) => initEvent.Set();

                controller.Connected += Handler;
                // IsConnected is checked again after subscribing, so a connection that completes
                // between the first check and the subscription does not wait the full 15000 ms.
                if (!controller.IsConnected && !initEvent.WaitOne(15000))
                {
                    throw new TimeoutException("Failed to initialize the controller for the specified time interval");
                }
            }
            controller.Connected += OnConnected;
            controller.Disconnected += OnDisconnected;
            // Called directly because the connection already happened before OnConnected was
            // subscribed.
            InitializeController(controller);
        }

        private readonly object syncRoot = new object();
        /// <summary>
        /// The lock makes the check-and-set of isInitialized atomic, so when Initialize and a
        /// Connected event arrive together only one of them runs ApplyController and
        /// StartController. OutOfMemoryException is rethrown; any other failure is logged and
        /// swallowed.
        /// </summary>
        private void InitializeController(object sender)
        {
            try
            {
                lock (syncRoot)
                {
                    if (isInitialized)
                    {
                        return;
                    }
                    isInitialized = true;
                }
                if (!(sender is TController controller))
                {
                    throw new InvalidCastException("Attempt to use an incorrect sabrem type to initialize the controller");
                }
                ApplyController(controller);
                StartController();
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorDetailed(ex, "Error in reinitialization controller", "{09238BD3-CFF5-433B-93EF-D215E303F94C}");
            }
        }

        private void FreeController()
        {
            try
            {
                // Cleared before ReleaseController, so even if the release throws, the next
                // connection initializes again.
                isInitialized = false;
                ReleaseController();
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorDetailed(ex, "Error when freeing the controller resources", "{6BFED4B3-2FAE-4ECA-A660-C198C92A82B4}");
            }
        }

        /// <summary>
        /// Matches only when StreamTypeHelper gives no stream type for the key and the registered
        /// type lists TInterface among its implemented interfaces.
        /// </summary>
        private static bool IsControllerStreamType<TInterface>(System.Collections.Generic.KeyValuePair<ChannelStreamTypes, Type> entry)
        {
            if (StreamTypeHelper.GetStreamType(entry.Key) != null)
            {
                return false;
            }
            return entry.Value != null && entry.Value.GetInterfaces().Any(y => y == typeof(TInterface));
        }

        private void OnConnected(object sender, EventArgs e)
        {
            InitializeController(sender);
        }
        private void OnDisconnected(object sender, EventArgs e)
        {
            FreeController();
        }
    }
}
