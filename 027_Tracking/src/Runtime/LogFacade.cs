/*
 * Static logging entry points for the tracking code that forward to a single ILogBackend: errors
 * and plain messages go to Error, notices go to Info, and contextual exceptions go to Exception.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Tracking.Runtime
{
    /// <summary>
    /// Common TR logger.
    /// </summary>
    public class LogFacade
    {
        /// <summary>
        /// Should be set manually in tracker initialization.
        /// </summary>
        public static ILogBackend backend;

        /// <summary>
        /// Log Error.
        /// </summary>
        /// <param name="exception"> Exception. </param>
        /// <param name="message">Addiational method to show instead default stack trace error message. </param>
        public static void ForwardException(Exception exception, string message)
        {
            // ModuleHost.ConfigureModule assigns backend; every Forward method called before that
            // throws NullReferenceException because backend is still null.
            backend.Error(exception, message);
        }


        /// <summary>
        /// Log message as Error.
        /// </summary>
        public static void ForwardMessage(string message)
        {
            backend.Error(message);
        }
        
        /// <summary>
        /// Log message as Info.
        /// </summary>
        public static void ForwardNotice(string message)
        {
            backend.Info(message);
        }

        /// <summary>
        /// Log exception.
        /// </summary>
        public static void ForwardExceptionWithContext(Exception exception, string message)
        {
            backend.Exception(exception, message);
        }
    }
}
