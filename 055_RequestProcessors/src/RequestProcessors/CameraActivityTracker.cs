/*
 * Keeps one camera id with the tick of its last activity: Touch stores Environment.TickCount, and
 * IsExpired asks TimeHelper.HasElapsed whether 2000 has passed since that tick.
 */
using System;
using ServerCore;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
    internal sealed class CameraActivityTracker
    {
        /// <summary>
        /// Stays 0 until Touch is first called, so before then IsExpired measures from tick 0.
        /// </summary>
        private int lastActivityTick;
        private Guid cameraId;

        public CameraActivityTracker(Guid cameraId)
        {
            SetCameraId(cameraId);
        }

        public Guid GetCameraId()
        {
            return cameraId;
        }

        private void SetCameraId(Guid value)
        {
            cameraId = value;
        }

        public bool IsExpired()
        {
            return TimeHelper.HasElapsed(lastActivityTick, 2000d);
        }

        public void Touch()
        {
            lastActivityTick = Environment.TickCount;
        }

        public void AssignCameraId(Guid cameraId)
        {
            SetCameraId(cameraId);
        }
    }
}
