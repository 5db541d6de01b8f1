/*
 * Static logging front end. Every call forwards to the Logger that BasicPlugin.Initialize assigns
 * from the host, so a call made before then throws NullReferenceException. Error, detailed-error
 * and exception logging are suppressed for thread abort or interrupt chains. The trace helpers
 * write hex dumps to System.Diagnostics.Trace instead of to the host logger.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    public static partial class LogHelper
    {
        /// <summary>
        /// A public mutable field with no null check anywhere in this class.
        /// </summary>
        public static ArchiveReadContext.ILogger Logger;

        /// <summary>
        /// Walks the whole InnerException chain. A ThreadInterruptedException wrapped inside any
        /// number of other exceptions still returns false, and an ordinary exception with no inner
        /// exception returns true.
        /// </summary>
        public static bool ShouldLog(Exception exception)
        {
            if (exception is ThreadAbortException || exception is ThreadInterruptedException)
            {
                return false;
            }

            return (exception.InnerException == null) || LogHelper.ShouldLog(exception.InnerException);
        }

        public static void LogTrace(string message)
        {
            LogHelper.Logger.Trace(message);
        }

        public static void LogError(Exception exception, string message)
        {
            if (LogHelper.ShouldLog(exception))
            {
                LogHelper.Logger.Error(exception, message);
            }
        }

        public static void LogErrorDetailed(Exception exception, string message, string details)
        {
            if (LogHelper.ShouldLog(exception))
            {
                // Details are appended to the message text; this overload does not pass them as a
                // separate argument.
                LogHelper.Logger.Error(exception, message + "    " + details);
            }
        }

        public static void LogDebug(string message)
        {
            LogHelper.Logger.Debug(message);
        }

        public static void LogDebugWithContext(string message, string context)
        {
            LogHelper.Logger.Debug(message + "   " + context);
        }

        public static void LogWarning(string message)
        {
            LogHelper.Logger.Warn(message);
        }

        public static void LogWarningWithContext(string message, string context)
        {
            LogHelper.Logger.Warn(message + "    " + context);
        }

        public static void LogException(Exception exception, string message)
        {
            if (LogHelper.ShouldLog(exception))
            {
                LogHelper.Logger.Exception(exception, message);
            }
        }

        public static void LogInfoWithContext(string message, string context)
        {
            // Unlike the Debug and Warn variants, the context goes to the logger as its own
            // argument and is not concatenated into the message.
            LogHelper.Logger.Info(message, context);
        }

        public static void LogInfo(string message)
        {
            LogHelper.Logger.Info(message);
        }

        public static ArchiveReadContext.ILog GetLogger(string name)
        {
            return LogHelper.Logger.GetLogger(name);
        }

        public static void TraceBytes(byte[] data, int offset = 0, int count = 0)
        {
            // A count of 0, the default, means everything from offset to the end. Example: a
            // 10-byte array with offset 4 dumps 6 bytes as "0A 1B ...".
            count = count > 0 ? count : data.Length - offset;
            Trace.WriteLine(BitConverter.ToString(data, offset, count).Replace("-", " "));
        }

        public static void TraceBufferSegment(ByteBuffer segment)
        {
            LogHelper.TraceBytes(segment.GetBuffer(), segment.GetOffset(), segment.GetCount());
        }

        public static void TraceDataSegment(ArchiveReadContext.ByteBuffer segment)
        {
            LogHelper.TraceBytes(segment.GetBuffer(), segment.GetOffset(), segment.GetCount());
        }

        public static string DescribeNetworkPorts(
            System.Collections.Generic.Dictionary<int, ExternalNetworkPortInfo> ports)
        {
            // Entries are concatenated with no separator, each using the value's ToString. An
            // empty dictionary yields "None".
            string description = ports.Aggregate(string.Empty, (curLogMsg, port) =>
                curLogMsg + $"PortKey: {port.Key} {port.Value}");

            if (string.IsNullOrEmpty(description))
            {
                description = "None";
            }

            return description;
        }
    }
}
