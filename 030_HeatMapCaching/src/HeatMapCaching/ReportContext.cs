using CommonTools;
using PluginContracts;

namespace HeatMapCaching
{
    /// <summary>
    /// Shared static state; Initialize must run before DataPaths is read.
    /// </summary>
    public static class ReportContext
    {
        private static G66krxJEfKt2cnMCrSS6 logger;

        public static CdTh9gJB64knQveR4Kcs DataPaths;

        private static wYpV9WJE9FfpD6VSlJtZ hostContext;

        public static G66krxJEfKt2cnMCrSS6 GetLogger()
        {
            return logger;
        }

        public static void SetLogger(G66krxJEfKt2cnMCrSS6 value)
        {
            logger = value;
        }

        public static wYpV9WJE9FfpD6VSlJtZ GetHostContext()
        {
            return hostContext;
        }

        public static void SetHostContext(wYpV9WJE9FfpD6VSlJtZ value)
        {
            hostContext = value;
        }

        public static void Initialize(wYpV9WJE9FfpD6VSlJtZ context)
        {
            SetHostContext(context);
            DataPaths = context.CRy54xYyBKR();
            // Logger is named "HeatMap"; GetLogger returns null until this runs, which callers
            // guard with ?.
            SetLogger(context.Wlx54dQPvha().Nlg572n0Abe("HeatMap"));
        }
    }
}
