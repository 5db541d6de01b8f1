/*
 * Pairs a bitmap with the time of its frame and owns the bitmap: Dispose releases it the first
 * time and does nothing on later calls.
 */
using System;
using System.Drawing;

namespace SmartAssistantHandlers
{
    internal class CameraFrame : IDisposable
    {
        public readonly Bitmap image;

        public readonly DateTime frameTime;

        private bool disposed;

        public CameraFrame(Bitmap image, DateTime frameTime)
        {
            this.image = image;
            this.frameTime = frameTime;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            image.Dispose();
        }
    }
}
