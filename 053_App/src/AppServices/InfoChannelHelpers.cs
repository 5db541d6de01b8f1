using System;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Network;

namespace AppServices
{
    /// <summary>A client object that logs through its own log with its own line prefix (the info channel, the packet analytics).</summary>
    public interface AnalyticsBase
    {
        DeviceTypes.Logger LoggerInstance { get; }

        string GetFormattedLogStr(string logStr);
    }

    /// <summary>Writes to the log of an <see cref="AnalyticsBase"/> object, each line in its own form.</summary>
    public static class Log
    {
        public static void Info(AnalyticsBase source, string message) =>
            source.LoggerInstance.Info(source.GetFormattedLogStr(message));

        public static void Error(AnalyticsBase source, Exception exception, string message) =>
            source.LoggerInstance.Error(exception, source.GetFormattedLogStr(message));

        public static void Exception(AnalyticsBase source, Exception exception, string message) =>
            source.LoggerInstance.Error(exception, source.GetFormattedLogStr(message));
    }

    /// <summary>Switches of the client's behaviour.</summary>
    public static class FeatureFlags
    {
        /// <summary>The info channel asks for no trusted connection.</summary>
        public static bool DisableTrustedConnection { get; set; }
    }

    /// <summary>The URL of a server from the address the client connects to, and the client's own address as the server sees it.</summary>
    public static class ServerUrlFactory
    {
        public static string ClientIp { get; set; }

        public static string GetServerUrl(string ip, int port, NetworkProtocol protocol) =>
            new ServerLocation(ip, port, NetworkProtocols.IsSecure(protocol) ? port : 0).GetServerUrl(protocol);
    }
}

namespace Gardalor.Util
{
    /// <summary>
    /// Runs an action once after a delay unless it is cancelled first; running it again restarts the delay.
    /// </summary>
    public class DelayedAction
    {
        private readonly string _name;
        private readonly Action _action;
        private readonly object _sync = new object();
        private Timer _timer;

        public DelayedAction(string name, Action action)
        {
            _name = name;
            _action = action ?? throw new ArgumentNullException(nameof(action));
        }

        public void RunEvent(int delayMilliseconds)
        {
            lock (_sync)
            {
                _timer?.Dispose();
                _timer = new Timer(OnTimer, null, delayMilliseconds, Timeout.Infinite);
            }
        }

        public void CancelEvent()
        {
            lock (_sync)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void OnTimer(object state)
        {
            lock (_sync)
            {
                if (_timer == null)
                    return;
                _timer.Dispose();
                _timer = null;
            }
            try
            {
                _action();
            }
            catch (Exception exception)
            {
                AppServices.ErrorLogger.LogError(exception, "Delayed action " + _name + " failed");
            }
        }
    }
}

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>A channel or system event that came from a server.</summary>
    public delegate void NewChannelEventEventHandler(object sender, NewChannelEventEventArgs e);
}

namespace LocalizedMessages
{
    using Localization;

    /// <summary>The client's texts about cameras and their server connections.</summary>
    public static class CameraMessages
    {
        public static string InfoChannelFailedAfterReservation() =>
            LocalizationStore.GetInstance().GetString("CameraMessages.InfoChannelFailedAfterReservation");
    }
}

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>The initiator of the events the client makes itself (as the server's SystemInitiators).</summary>
    public static class SystemInitiators
    {
        public static EventInitiator FromType(SystemInitiatorTypes type) => new SystemInitiator(type);
    }

    /// <summary>Subscriptions of event kinds combined.</summary>
    public static class ChannelEventTypesHelper
    {
        /// <summary>The kinds of both subscriptions.</summary>
        public static ChannelEventTypes GetCombinedValue(ChannelEventTypes first, ChannelEventTypes second) => first | second;
    }
}
