/*
 * Disposable detector: initialized for a frame size, then run per request.
 */
using System;
using System.Windows;

namespace FireDetection
{
    internal interface IFireDetector : IDisposable
    {
        bool Initialize(Size frameSize);

        DetectionResult Detect(DetectionRequest request);
    }
}
