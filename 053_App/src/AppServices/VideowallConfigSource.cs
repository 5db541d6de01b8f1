extern alias a010;
using System;
using VideowallConfig = a010::Gardalor.ClientServer.Videowall.VideowallConfig;

namespace AppServices
{
    /// <summary>The video-wall layout of the client's server: read, watched for changes, saved.</summary>
    public interface VideowallConfigSourceBase
    {
        void AddConfigChangedHandler(Action<VideowallConfig> handler);

        void RemoveConfigChangedHandler(Action<VideowallConfig> handler);

        VideowallConfig FetchConfig();

        VideowallConfig GetCurrentConfig();

        void SaveConfig(VideowallConfig config);
    }
}

namespace AppServices.ErrorReporting
{
    /// <summary>Reports a failure of the client with the id of the place it happened (to the client's error log).</summary>
    public static class ErrorReporter
    {
        public static void Report(Exception exception, string placeId)
        {
            AppServices.ErrorLogger.LogError(exception, "Error " + placeId);
        }
    }
}
