/*
 * Unsubscribes mobile push devices that the push web site reports as inactive, once at start and
 * then on a 24-hour timer. Start connects the timer's Elapsed event to the same check that it also
 * runs at once. Each check first asks the injected service for its registered devices and stops
 * when there are none. Otherwise it fetches the inactive tokens for Android and then for iOS
 * through a new MobilePushWebClient, deserializes that XML, and unsubscribes each token through
 * the injected service. Dispose stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Gardalor.MobilePush;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// this class checks for inactive mobile push devices every 24 hours
    /// </summary>
    public class InactiveDeviceCleaner : ConnectionMonitor, IAnalyticsLifecycle, IDisposable
    {
        #region private fields

        /// <summary>
        /// Interval is 24 × 3600 × 1000 = 86,400,000 ms; a System.Timers.Timer raises Elapsed on a
        /// thread-pool thread, so the timed checks run off the caller's thread.
        /// </summary>
        private readonly Timer _cleanupTimer;
        private readonly IMobilePushService _client;

        #endregion

        #region .ctors

        public InactiveDeviceCleaner(IMobilePushService client)
        {
            _client = client;
            //set the timer to check inactive devices
            _cleanupTimer = new Timer(24 * 3600 * 1000); //delay 24 hours
        }

        #endregion

        #region public methods

        /// <summary>
        /// Each call adds one more Elapsed handler, so two calls would run two checks per tick.
        /// </summary>
        public void Start()
        {
            _cleanupTimer.Elapsed += timer_Elapsed;
            _cleanupTimer.Start();
            // The first check runs synchronously on the caller's thread instead of waiting a day.
            CheckDeviceActivity();
        }

        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CheckDeviceActivity();
        }

        /// <summary>
        /// get the registered devices and unsubscribe the inactive ones
        /// </summary>
        private void CheckDeviceActivity()
        {
            var subscribedDevices = _client.Devices();
            // The device list only gates the check; the tokens to remove come from the web site,
            // not from this list.
            if (subscribedDevices == null || !subscribedDevices.Any())
                return;
            CheckAndroidActivity();
            CheckAppleActivity();
        }

        private void CheckAppleActivity()
        {
            // Only the iOS release list is requested; for iOS the web client's query carries
            // ostype=release.
            foreach (var token in GetDevicesTokens(MobilePushOs.iOS))
            {
                var iosDevice = new MobilePushAppleDeviceInfo
                    {
                        Token = token
                    };
                _client.UnsubscribeDevice(iosDevice);
            }
        }

        private void CheckAndroidActivity()
        {
            foreach (var token in GetDevicesTokens(MobilePushOs.Android))
            {
               MobilePushAndroidDeviceInfo androidDevice = new MobilePushAndroidDeviceInfo
                    {
                        Token = token
                    };
                _client.UnsubscribeDevice(androidDevice);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// The web client returns an empty string after any failure, which yields an empty list
        /// here, so the callers' loops do nothing.
        /// </summary>
        private IEnumerable<string> GetDevicesTokens(MobilePushOs os)
        {
            var sender = new MobilePushWebClient();
            var tokens = new List<string>();
            var inactiveDevices = sender.GetInactiveDevicesXml(os);
            if (inactiveDevices != string.Empty)
            {
                var response = DeserializeResponse(inactiveDevices);
                tokens.AddRange(response.GetAllTokens());
            }
            return tokens;
        }

        /// <summary>
        /// Any parse failure is logged and replaced by a fresh response object instead of
        /// propagating.
        /// </summary>
        private InactiveDeviceResponse DeserializeResponse(string data)
        {
            try
            {
                var ser = new System.Xml.Serialization.XmlSerializer(typeof(InactiveDeviceResponse));
                using (var reader = new System.IO.StringReader(data))
                    return (InactiveDeviceResponse)ser.Deserialize(reader);
            }
            catch (Exception e)
            {
                LoggerFactory.LogError(e, "exception while deserialize inactive devices");
            }
            return new InactiveDeviceResponse();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _cleanupTimer.Stop();
        }

        #endregion
    }
}
