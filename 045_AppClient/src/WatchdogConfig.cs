namespace App.Client
{
    /// <summary>
    /// Options for communication with the watchdog port.
    /// </summary>
    internal class WatchdogConfig
    {
        private int connectTimeout;
        private int retryCount;
        private int readTimeout;

        /// <summary>
        /// Values are stored as given, with no range check, so zero or negative values pass
        /// through.
        /// </summary>
        public WatchdogConfig(int connectTimeout, int retryCount, int readTimeout)
        {
            SetConnectTimeout(connectTimeout);
            SetRetryCount(retryCount);
            SetReadTimeout(readTimeout);
        }

        /// <summary>
        /// Timeout of connection to port.
        /// </summary>
        public int GetConnectTimeout()
        {
            return connectTimeout;
        }

        public void SetConnectTimeout(int value)
        {
            connectTimeout = value;
        }

        /// <summary>
        /// Amount of retries before giving up.
        /// </summary>
        public int GetRetryCount()
        {
            return retryCount;
        }

        public void SetRetryCount(int value)
        {
            retryCount = value;
        }

        /// <summary>
        /// Timeout of expectation of answer from port.
        /// </summary>
        public int GetReadTimeout()
        {
            return readTimeout;
        }

        public void SetReadTimeout(int value)
        {
            readTimeout = value;
        }

        /// <summary>
        /// Creates default options.
        /// </summary>
        public static WatchdogConfig CreateDefault()
        {
            // Defaults in constructor order: connect timeout 10000, 3 retries, read timeout 10000.
            return new WatchdogConfig(10000, 3, 10000);
        }
    }
}
