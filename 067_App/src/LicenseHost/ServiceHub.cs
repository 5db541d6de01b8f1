using System;
using System.Collections.Generic;
using PluginContracts;
using Gardalor;
using ServerCore;

namespace LicenseHost
{
    /// <summary>
    /// The logs of the licensing code: a default log and named ones, with shortcuts that write to
    /// the default log.
    /// </summary>
    public static class ServiceHub
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, Logger> Loggers = new Dictionary<string, Logger>();

        public static Logger GetLogger(string name)
        {
            lock (Sync)
            {
                if (!Loggers.TryGetValue(name, out var logger))
                    Loggers[name] = logger = new Logger(name);
                return logger;
            }
        }

        public static Logger GetDefaultLogger()
        {
            return HRZZwMJVoybbttf54KUm.ODhJVWiU5Iu();
        }

        /// <summary>The default log.</summary>
        public static Logger d0TR5lCTKu()
        {
            return GetDefaultLogger();
        }

        /// <summary>Logs an error with its exception.</summary>
        public static void ExmRWlpQOA(Exception exception, string message)
        {
            GetDefaultLogger().f9y57Vlv7Ml(exception, message);
        }

        public static void LogException(Exception exception, string message)
        {
            GetDefaultLogger().f9y57Vlv7Ml(exception, message);
        }

        /// <summary>Logs an information line.</summary>
        public static void tVbRvDa778(string message)
        {
            GetDefaultLogger().VeK570Na9GU(message);
        }

        public static void Debug(string message)
        {
            GetDefaultLogger().Debug(message);
        }
    }

    /// <summary>
    /// Decrypts the encrypted configuration values of the licensing code (such as the HASP vendor
    /// code). Their key belongs to the vendor's protection runtime, which is not part of this code:
    /// nothing is decrypted here, and the value comes back empty, so every call made with it is
    /// refused by the key API.
    /// </summary>
    public static class ConfigDecryptor
    {
        public static string Decrypt(string encrypted)
        {
            ServiceHub.tVbRvDa778("The protection runtime that decrypts licensing settings is not present; the setting stays unset.");
            return string.Empty;
        }
    }

    /// <summary>
    /// The server's current problems, as flags set and cleared by the code that detects them.
    /// </summary>
    public static class ProblemReporter
    {
        private static readonly object Sync = new object();
        private static readonly HashSet<ServerProblems> Problems = new HashSet<ServerProblems>();

        public static void SetProblem(ServerProblems problem, bool isPresent)
        {
            lock (Sync)
            {
                if (isPresent)
                    Problems.Add(problem);
                else
                    Problems.Remove(problem);
            }
        }
    }
}
