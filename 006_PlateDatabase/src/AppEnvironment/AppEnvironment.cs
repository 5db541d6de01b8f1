using System;
using System.IO;
using System.Threading;

// The host environment 006 reads under "AppEnvironment" (its log, the app data folder, the replication
// role, thread priorities).
namespace AppEnvironment
{
    /// <summary>
    /// The plate database's log ("PlateDb" in the server's log).
    /// </summary>
    internal class PlateDbLogger
    {
        private readonly Abstractions.ComponentLogger log = AppServices.Logger.GetLogger("PlateDb");

        public void Info(string message) => log.Info(message);

        public void Debug(string message)
        {
            if (AppServices.Logger.DebugEnabled)
                log.Info(message);
        }

        public void Debug(Exception exception, string message)
        {
            if (AppServices.Logger.DebugEnabled)
                log.Warn(exception, message);
        }

        public void Ycx57EqdO0J(string message) => Debug(message);

        public void Error(string message) => log.Error(message);

        public void JKJ57BlyxgT(string message) => log.Error(message);

        public void Error(Exception exception, string message) => log.Error(exception, message);

        public void f9y57Vlv7Ml(Exception exception, string message) => log.Error(exception, message);

        public void Exception(Exception exception, string message) => log.Error(exception, message);

        public void Log(Exception exception, string message) => log.Error(exception, message);

        public void Fatal(Exception exception, string message) => log.Error(exception, "FATAL " + message);
    }

    internal static class LogHelper
    {
        public static readonly PlateDbLogger Logger = new PlateDbLogger();

        /// <summary>
        /// Which of the two databases replication copies from: the module's own (Primary) by default.
        /// </summary>
        public static Replication.ReplicationRole ReplicationPolicy = Replication.ReplicationRole.Primary;

        public static class AppDirectories
        {
            /// <summary>
            /// The server's data folder (the plate databases go in its "Databases" folder).
            /// </summary>
            public static string DataDirectory;

            public static string VYY5gSV35FX() => DataDirectory ?? AppServices.ServerPaths.DataDirectory;
        }
    }

    internal static class ThreadPriorityHelper
    {
        public static ThreadPriority GetPriority() => ThreadPriority.Normal;

        public static ThreadPriority GetWorkerPriority() => ThreadPriority.BelowNormal;
    }
}
