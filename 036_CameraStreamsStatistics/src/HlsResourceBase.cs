using Imaging;

namespace CameraStreamsStatistics
{
    //https://tools.ietf.org/html/rfc8216#section-1
    internal abstract class HlsResourceBase
    {
        /// <summary>
        ///     Frame packing time (in microseconds)
        /// </summary>
        private int? packingTime;

        /// <summary>
        ///     TTL in seconds
        /// </summary>
        private double duration;

        /// <summary>
        ///     Mediaresource
        /// </summary>
        private byte[] content;

        public double GetDuration()
        {
            return duration;
        }

        protected void SetDuration(double value)
        {
            duration = value;
        }

        public byte[] GetContent()
        {
            return content;
        }

        protected void SetContent(byte[] value)
        {
            content = value;
        }

        /// <summary>
        ///     Check object life time
        /// </summary>
        /// <returns></returns>
        public bool IsExpired()
        {
            // A resource never started never expires. Duration is in seconds and is turned into
            // milliseconds for the elapsed check, e.g. 12.5 s becomes 12500 ms.
            return packingTime != null && AppServices.TimeHelper.IsElapsed(packingTime.Value, GetDuration() * 1000.0d);
        }

        /// <summary>
        ///     Set packing time (us)
        /// </summary>
        /// <param name="ts"></param>
        public void Start(int ts)
        {
            // Only the first call sets the time, so later calls cannot extend a resource's life.
            if (packingTime == null)
            {
                packingTime = ts;
            }
        }
    }
}
