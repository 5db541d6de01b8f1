using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Logging;
using Newtonsoft.Json;

namespace ServerCore
{
    /// <summary>Logs on behalf of an object: the line starts with the object's type name.</summary>
    public static class ActionLog
    {
        private static Logger Log => LoggerFactory.GetLogger("Actions");
        private static string Prefix(object source) => source == null ? "" : "[" + source.GetType().Name + "] ";

        public static void LogError(object source, Exception exception, string message) => Log.Error(exception, Prefix(source) + message);
        public static void LogException(object source, Exception exception, string message) => Log.Error(exception, Prefix(source) + message);
        public static void LogInfo(object source, string message) => Log.Info(Prefix(source) + message);
        public static void LogMessage(object source, string message) => Log.Info(Prefix(source) + message);
        public static void Write(object source, string message) => Log.Info(Prefix(source) + message);
    }

    /// <summary>Counts the requests served per kind (for the server's activity statistics).</summary>
    public static class ActivityLog
    {
        private static readonly ConcurrentDictionary<string, long> counts = new ConcurrentDictionary<string, long>();

        public static long GetCount(string activity) => counts.TryGetValue(activity, out var n) ? n : 0;

        public static void Log(string activity)
        {
            counts.AddOrUpdate(activity, 1, (k, n) => n + 1);
            LoggerFactory.GetLogger("Activity").Debug(activity);
        }

        public static void Write(string activity) => Log(activity);
        public static void Track(string activity) => Log(activity);
        public static void Debug(string activity) => Log(activity);
    }

    public static class FileSystemHelper
    {
        public static bool FileExists(string path) => !string.IsNullOrEmpty(path) && File.Exists(path);

        public static void WriteAllBytes(string path, byte[] bytes)
        {
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllBytes(path, bytes);
        }
    }

    public static class DirectoryHelper
    {
        /// <summary>Copies a directory tree; false (logged) when it fails.</summary>
        public static bool TryCopyDirectory(string source, string target)
        {
            try
            {
                foreach (var dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                    Directory.CreateDirectory(dir.Replace(source, target));
                Directory.CreateDirectory(target);
                foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                    File.Copy(file, file.Replace(source, target), true);
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Copying " + source + " to " + target + " failed");
                return false;
            }
        }

        /// <summary>Deletes a directory with its files; false (logged) when it fails. A missing directory counts as deleted.</summary>
        public static bool TryDeleteDirectoryWithFiles(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Deleting " + path + " failed");
                return false;
            }
        }
    }

    public static class JsonHelper
    {
        public static string Serialize(object value) => JsonConvert.SerializeObject(value);
        public static string Serialize(object value, bool indented) => JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None);
        public static string ToJson(object value) => Serialize(value);
        public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
        public static T FromJsonTo<T>(string json) => Deserialize<T>(json);
    }

    /// <summary>Whether a drive answers within a time limit (a missing network drive can hang).</summary>
    public static class DriveReadiness
    {
        public static bool IsReady(DriveInfo drive, int timeoutMs)
        {
            var task = Task.Run(() => drive.IsReady);
            return task.Wait(timeoutMs) && task.Result;
        }

        public static bool NoTimeOut(DriveInfo drive, int timeoutMs) => IsReady(drive, timeoutMs);
    }

    public enum CameraStatus
    {
        Ok,
        Online,
        NotWatched,
        PrimStreamVideoError,
        SecStreamVideoError,
        ThirdStreamVideoError,
        FourthStreamVideoError,
        ErrorOnSound,
        WasOnline
    }

}

