/*
 * Contract for a disposable source that can be paused, resumed and queried.
 */
using System;
using SerializationMarkers;

namespace ColorTools
{
    public interface IFrameSource : IDisposable
    {
        bool IsRunning();
        bool Resume();
        void Pause();
    }
}
