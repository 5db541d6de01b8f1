/*
 * Implements IPluginLogger by writing each message straight to standard output. The timestamped
 * variants put a UTC time on its own line before the text. The exception variants print the info
 * text and then the exception's full ToString output.
 */
using System;

namespace DeviceTreeModels
{
    internal class ConsoleLogger : IPluginLogger
    {
        public void LogTimestamped(string message)
        {
            Console.WriteLine(DateTime.UtcNow.ToString("yyyy-MM-dd-hh-mm-ss") + "\r\n" + message);
        }

        public void LogMessage(string message)
        {
            Console.WriteLine(message);
        }

        public void LogExceptionTimestamped(Exception exception, string info)
        {
            string timeStamp = DateTime.UtcNow.ToString("yyyy-MM-dd-hh-mm-ss");
            Console.WriteLine($"{timeStamp} \r\nException: \r\n Info: {info}]\r\n {exception}");
        }

        public void LogPlain(string message)
        {
            Console.WriteLine(message);
        }

        public void LogExceptionInfo(Exception exception, string info)
        {
            Console.WriteLine($"Exception: \r\n Info: {info}]\r\n {exception}");
        }

        /// <summary>
        /// Writes exactly the same text as LogExceptionInfo, with no timestamp.
        /// </summary>
        public void LogExceptionDetail(Exception exception, string info)
        {
            Console.WriteLine($"Exception: \r\n Info: {info}]\r\n {exception}");
        }

        /// <summary>
        /// Returns an empty prefix, so nothing is prepended to any message.
        /// </summary>
        public string GetLogPrefix()
        {
            return string.Empty;
        }
    }
}
