using System;
using System.Net;

namespace CydaTra.Utils
{
    /// <summary>
    /// Platform utilities: enum parsing and the frame timestamp of the /data stream headers.
    /// </summary>
    public interface IUtils
    {
        Boolean TryParseEnum<TEnum>(String value, out TEnum result) where TEnum : struct;
        DateTime ParseTimestamp(String binaryTimestamp, String zonedTimeStamp, String timestamp);
    }

    public interface IUtilsFactory
    {
        IUtils GetUtils();
    }
}

namespace CydaTra
{
    /// <summary>
    /// Loads the server config (/configex) and reports the result through ConfigLoaded.
    /// </summary>
    public interface IConfigLoader
    {
        event EventHandler<ConfigLoadedEventArgs> ConfigLoaded;

        HttpWebRequest GetConfigAsync(string serveraddress, string port, string username, string company, string password,
            string scheme, Guid userSessionId, int networkId, string userType);
    }

    public interface IConfigLoaderFactory
    {
        IConfigLoader GetConfigLoader();
    }

    public delegate void FrameReadyEventHandler(object sender, FrameReadyEventArgs args);

    public delegate void GetInfoEventHandler(object source, RawChannelInfoEventArgs args);

    public delegate void GotArchiveFragmentsEventHandler(object sender, GotArchiveFragmentsEventArgs args);

    /// <summary>
    /// Shared flag between a receive loop and the thread that watches it.
    /// </summary>
    public class StreamActiveStatus
    {
        private volatile bool _streamActive;

        public bool StreamActive
        {
            get { return _streamActive; }
            set { _streamActive = value; }
        }

        public string ThreadName;
    }

    /// <summary>
    /// Library-wide switches set by the client application.
    /// </summary>
    public static class LibState
    {
        /// <summary>
        /// When false no channel asks the server for raw H.264.
        /// </summary>
        public static volatile bool EnableH264 = true;
    }
}

namespace CydaTra.BrirarelManagerFiles
{
    public interface IBrirarelManagerFactory
    {
        BrirarelManager GetBrirarelManager();
    }

    /// <summary>
    /// Sound format named in the /data part's content type (the server's names).
    /// </summary>
    public enum AudioCodec
    {
        Unknown = 0,
        PCMU,
        G711U,
        G711A,
        PCM,
        IMA
    }
}

namespace CydaTra.Logger
{
    // The files that log name this namespace; the logger itself is CydaTra.Utils.SLogger.
}
