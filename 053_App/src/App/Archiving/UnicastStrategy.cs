/*
 * Adapts a push-based unicast connection to the pull-style IFrameSource: frames raised by the
 * connection are wrapped and put in a queue of capacity 10, and GetCurrentFrame takes them out one
 * at a time.
 */
namespace App.Archiving
{
    using Gardalor;
    using Gardalor.RealTimeFrameProviding;
    using AppServices;
    using DeviceTypes;

    public class UnicastStrategy : IFrameSource
    {
        private readonly StreamProviderBase _unicastConnection;
        private readonly DataQueue<RawFrameWrapper> _queue = new DataQueue<RawFrameWrapper>(10, false, false);

        public UnicastStrategy(ConnectionParameters connectionParams, SubStreamParameters subStreamParams)
        {
            _unicastConnection = new UnicastConnection(connectionParams, subStreamParams);
            _unicastConnection.SubscribeToFrameProvider(new FrameReceivedHandler(ConsumeNextUnit));
        }

        public bool IsRecording()
        {
            try
            {
                // Any exception from Initialize is swallowed and reported as a failed connect.
                _unicastConnection.Initialize();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Reset()
        {
            _unicastConnection.Shutdown();
        }

        public string GetName()
        {
            return _unicastConnection.ConnectionParams.Address;
        }

        public RawFrameWrapper GetCurrentFrame()
        {
            return _queue.Dequeue(100);
        }

        public bool IsReady()
        {
            return _unicastConnection is object && _unicastConnection.IsAlive();
        }

        public bool IsAlive()
        {
            // Always true, so the unicast source never fails an IsAlive probe.
            return true;
        }

        private void ConsumeNextUnit(object sender, FrameEventArgs frameEventArgs)
        {
            var rawFrame = frameEventArgs.GetRawFrame();
            // Null raw frames are skipped rather than queued.
            if (rawFrame is object)
                _queue.Enqueue(RawFrameWrapper.CreateFromRawFrame(rawFrame));
        }
    }
}
