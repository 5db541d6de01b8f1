/*
 * Makes the HTTP calls to the mobile push web site: posting notification XML for one device and
 * fetching the XML list of inactive devices for one OS. The base address comes from the debug
 * parameters when set, else from a fixed default, and is logged at construction. Both public
 * methods catch and log every exception, so callers never see one; a failed fetch returns an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Gardalor;
using Gardalor.MobilePush;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// this class is for sending http-requests to the mobile push server web-site
    /// </summary>
    public class MobilePushWebClient
    {
        #region .ctors

        public MobilePushWebClient()
        {
            string url = DebugParams.Instance.DebugMobilePushParams.WebServiceAddress;
            // Action paths are appended right after this value, so it must end with a slash.
            MobilePushUrl = !string.IsNullOrEmpty(url) ? url : "https://mobilepush.brightview.example/";
            LoggerFactory.GetLogger("MobilePush").Info("MobilePushWebRequestSender. MobilePushUrl = " + MobilePushUrl);
        }

        #endregion

        #region public methods

        public void SendNotifications(MobilePushDeviceInfo device, IEnumerable<MobilePushMessage> messages, string messageId, string brandName)
        {
            try
            {
                string url = MobilePushUrl + "send/";
                // E.g. base + "send/" becomes base + "send/ios" for iOS and IOSDebug, and base +
                // "send/android" for Android; any other OS leaves "send/" as is.
                url = AddOsPath(device.MobileOs, url);
                var requestData = new SendRequestBuilder(messageId, brandName, device, messages);
                string xml = requestData.BuildXml();
                if (string.IsNullOrEmpty(xml))
                    return;
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(new Uri(url));
                request.Method = "POST";
                request.ContentType = "application/xml";
                // Timeout is in milliseconds, so 15000 is 15 s; GetInactiveDevicesXml uses the
                // same limit.
                request.Timeout = 15000;
                request.Accept = "application/xml";
                byte[] data = System.Text.Encoding.UTF8.GetBytes(xml);
                // The length counts UTF-8 bytes, not characters, since non-ASCII characters take
                // more than one byte.
                request.ContentLength = data.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }
                // HttpWebRequest throws WebException for error status codes, which the catch below
                // logs; on success the body is discarded.
                request.GetResponse().Close();
                LoggerFactory.GetLogger("MobilePush").Info(string.Format("{0} Notifications Sent on an identifier device: {1}", messages.Count(), device.Token));
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger("MobilePush").Error(e, "can't send mobile push to " + MobilePushUrl);
            }
        }

        public string GetInactiveDevicesXml(MobilePushOs os)
        {
            try
            {
                string url = GetUrl(os);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
                request.Method = "GET";
                request.Timeout = 15000;
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    // An as-cast that yields null is reported like a failure, as an empty string.
                    if (response == null)
                        return string.Empty;
                    var stream = response.GetResponseStream();
                    var reader = new StreamReader(stream);
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger("MobilePush").Error(e, "can't get inactive devices");            
            }
            return string.Empty;        
        }

        #endregion

        #region private methods

        private static string AddOsPath(MobilePushOs os, string currentPath)
        {
            switch (os)
            {
                case MobilePushOs.iOS:
                case MobilePushOs.IOSDebug:
                    currentPath += "ios";
                    break;
                case MobilePushOs.Android:
                    currentPath += "android";
                    break;
            }
            return currentPath;
        }

        private static string GetAndroidUrl(string currentPath, string brandName, string osType)
        {
            return currentPath + "?ostype=" + osType + "&brand=" + brandName;
        }

        private string GetUrl(MobilePushOs os)
        {
            string url = MobilePushUrl + "inactivedevices/";
            url = AddOsPath(os, url);
            // Every OS gets this query, whatever the method name says; e.g. IOSDebug gives base +
            // "inactivedevices/ios?ostype=debug&brand=" plus the fixed brand, while iOS and
            // Android give ostype=release.
            url = GetAndroidUrl(url, "Brightview", os == MobilePushOs.IOSDebug ? "debug" : "release");
            return url;
        }

        #endregion

        #region private fields

        private readonly string MobilePushUrl;

        #endregion
    }
}
