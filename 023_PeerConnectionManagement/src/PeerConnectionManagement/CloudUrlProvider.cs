/*
 * Supplies the cloud API base URL. An override set through CloudUrl wins, and Reset clears it so
 * the default applies again. The default is read once, lazily, from a CloudUrl file in the data
 * directory, and a built-in address is used when that file is missing or cannot be read.
 */
using System;
using System.IO;
using System.Threading;

namespace PeerConnectionManagement
{
   internal class CloudUrlProvider : CloudMergeUtilities.ApiEndpointProvider, Contracts.IBackgroundWorker
    {
        /// <summary>
        /// PublicationOnly lets concurrent first reads each run LoadCloudUrl, but only one result
        /// is stored and returned to every caller.
        /// </summary>
        private readonly Lazy<string> defaultCloudUrl = new Lazy<string>(CloudUrlProvider.LoadCloudUrl, LazyThreadSafetyMode.PublicationOnly);
        
        private string cloudUrlOverride;

        public string CloudUrl
        {
            get
            {
                return this.cloudUrlOverride ?? this.defaultCloudUrl.Value;
            }
            set
            {
                this.cloudUrlOverride = value;
            }
        }

        public string GetPersonalAccountUrl()
        {
           // Built from the default URL even while an override is set.
           return this.defaultCloudUrl.Value + "/personal-account?utm_source=configP2P";
        }

        public void Reset()
        {
            this.cloudUrlOverride = null;
        }

        private static string LoadCloudUrl()
        {
            string url = CloudUrlProvider.ReadCloudUrl();
            FeatureFlags.CloudIntegration.Info("CloudUrl: " + url);
            return url;
        }

        private static string ReadCloudUrl()
        {
            string path = Path.Combine(CloudMergeUtilities.AppPaths.GetDataDirectory(), "CloudUrl");
            if (!File.Exists(path))
            {
                return "https://video-portal.example";
            }
            try
            {
                // The file text is returned as read, without trimming.
                return File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                FeatureFlags.CloudIntegration.Error(ex, "Could not read cloud url from file. Use https://video-portal.example");
            }
            return "https://video-portal.example";
        }
    }
}
