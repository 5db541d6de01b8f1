/*
 * Formats log entries and delivers each one to the subscribed handlers first, then to
 * System.Diagnostics.Trace. WriteEntry builds every entry as a header line with the current time
 * and a build-derived date, the message, an optional stack trace and a dashed separator. The
 * public Log methods differ only in what they put into the message and whether a stack is added.
 * Handlers live in one multicast delegate that is updated by a compare-and-swap loop instead of a
 * lock.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace Tracking.Runtime
{
    /// <summary>
    ///   Логгер, пишущий записи в Trace и передающий их подписанным обработчикам.
    /// </summary>
    public class Logger
    {
        /// <summary>
        ///   Логирует строковое представление объекта вместе со стеком вызовов.
        /// </summary>
        public static void LogObject(object value)
        {
            // A null value throws NullReferenceException here, before WriteEntry's catch can
            // absorb it.
            LogWithStack(value.ToString());
        }

        public delegate void LogHandler(string message);

        private static volatile Logger _instance;

        private static readonly object _syncRoot = new object();

        private static LogHandler _handlers;

        [SpecialName]
        public static void AddLogHandler(LogHandler handler)
        {
            // Reads the current list, builds a combined copy and publishes it only if no other
            // thread replaced the list meanwhile; otherwise it retries with the newer list.
            // Delegate.Combine treats a null list as empty.
            LogHandler b = _handlers;
            LogHandler c;
            do
            {
                c = b;
                LogHandler d = (LogHandler)Delegate.Combine(c, handler);
                b = Interlocked.CompareExchange(ref _handlers, d, c);
            }
            while (b != c);
        }

        [SpecialName]
        public static void RemoveLogHandler(LogHandler handler)
        {
            // Uses the same retry loop as AddLogHandler; removing the last handler leaves the
            // field null, which NotifyHandlers skips.
            LogHandler b = _handlers;
            LogHandler c;
            do
            {
                c = b;
                LogHandler d = (LogHandler)Delegate.Remove(c, handler);
                b = Interlocked.CompareExchange(ref _handlers, d, c);
            }
            while (b != c);
        }

        private static void NotifyHandlers(string message)
        {
            // The null-conditional call reads the field once, so a concurrent removal cannot null
            // it between the check and the invoke. If a handler throws, later handlers and the
            // Trace write are skipped, and WriteEntry's catch absorbs the error.
            _handlers?.Invoke(message);
        }

        private Logger() { }

        [SpecialName]
        private static DateTime GetBuildDate()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // Treats the assembly version's Build number as a day count from a fixed base date;
            // for example, Build 10 gives the date ten days after the base.
            DateTime a = new DateTime(2000, 1, 1);
            a = a.AddDays(version.Build);

            return a;
        }

        private static string GetTimestamp()
        {
            // Uses the current culture's full date-time pattern for the current time and its long
            // date pattern for the build date.
            return string.Format("{0:F}. Build : {1:D}", DateTime.Now, GetBuildDate());
        }

        public static void LogWithStack(string message)
        {
            WriteEntry(message, true);
        }

        public static void LogPlain(string message)
        {
            WriteEntry(message, false);
        }

        private static void WriteEntry(string message, bool withStack)
        {
            try
            {
                // Double-checked creation under _syncRoot; the volatile field lets the outer null
                // check see a completed instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new Logger();
                    }
                }

                StringBuilder builder = new StringBuilder();
                builder.Append(string.Format(" {0: -13} : {1}\r\n", "Log Entry", GetTimestamp()));
                builder.Append(message);

                if (withStack)
                {
                    builder.Append(Environment.NewLine);
                    // The stack is captured inside BuildStackReport, so it also lists the logger's
                    // own frames.
                    builder.Append(BuildStackReport(null));
                }
                builder.Append("\r\n----------------------");

                NotifyHandlers(builder.ToString());

                // Reached only after every handler has returned without throwing.
                System.Diagnostics.Trace.WriteLine(builder);
            }
            catch
            {
                // ignored
            }
        }

        public static void LogException(Exception exception, string description)
        {
            if (exception != null)
            {
                StringBuilder result = new StringBuilder();
                // Line breaks in the exception message become "; " so the message stays on its
                // header line; the exception's own stack trace is appended rather than the current
                // one.
                result.Append(string.Format(" {0: -13} : {1}\r\n", "Exception", exception.Message.Replace("\r\n", "; ")));
                result.Append(string.Format(" {0: -13} : {1}\r\n", "Type", exception.GetType()));
                if (description != null)
                {
                    result.Append(String.Format(" {0: -13} : {1}\r\n", "Description", description));
                }
                result.Append(string.Format(" {0: -13} : \r\n{1}", "Chalk challenge", exception.StackTrace));
                WriteEntry(result.ToString(), false);
            }
            else if (description != null)
            {
                // A null exception still produces an entry, through LogMessage, which records the
                // current call stack with the description as its reason.
                LogMessage("Intercepted exception equal to NULL: " + description);
            }
            else
            {
                LogMessage("Intercepted exception equal to NULL");
            }
        }

        public static void LogExceptionOnly(Exception exception)
        {
            LogException(exception, null);
        }

        public static StringBuilder BuildStackReport(string reason)
        {
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();

            StringBuilder result = new StringBuilder();
            if (reason != null)
            {
                result.Append(String.Format(" {0: -13} : {1}\r\n", "Reason", reason));
            }
            // Captures the current thread's stack at this call; a non-null reason becomes a
            // labelled line above it.
            result.Append(string.Format(" {0: -13} : \r\n{1}", "Chalk challenge", stackTrace));

            return result;
        }

        public static void LogMessage(string message)
        {
            // The message becomes the Reason line of the stack report, and withStack is false so
            // the stack is not appended a second time.
            WriteEntry(BuildStackReport(message).ToString(), false);
        }

        /// <summary>
        /// Releases the logger instance.
        /// </summary>
        public static void Shutdown()
        {
            // Only clears the instance field under the lock; handlers stay subscribed, and a later
            // write creates a new instance.
            if (_instance == null)
            {
                return;
            }

            lock (_syncRoot)
            {
                if (_instance == null)
                {
                    return;
                }

                _instance = null;
            }
        }
    }
}
