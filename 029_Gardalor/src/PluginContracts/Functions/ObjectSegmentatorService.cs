using System;

namespace MacroscopSdk
{
    /// <summary>
    /// Base of a server function. The server creates one per object (channel), calls Configure
    /// with the object's settings, then Start, and passes it the commands clients send to it.
    /// </summary>
    public abstract class ObjectSegmentatorService : IDisposable
    {
        /// <summary>
        /// How long the server may keep an answer before asking again.
        /// </summary>
        public abstract TimeSpan GetCacheDuration();

        public abstract void Configure(Guid objectId, FunctionConfiguration configuration, BackgroundTaskContext context);

        public abstract void Start(FunctionStartArgs args, DetectObjectsCallback delegateDetect, FrameDetectorSet frameDetectors);

        /// <summary>
        /// Returns the answer to a command, or null for a command the function does not handle.
        /// </summary>
        public abstract object HandleCommand(object command);

        public abstract void Dispose();

        public abstract DetectorFilter ResolveFilter(Guid querySourceFunctionId, DetectorQuery queryDetector, DetectorFilter detector);
    }
}
