using CommonTools;
using G4EFVDJVMq4VsLsUOiIq;

namespace HeatMapCaching
{
    /// <summary>
    /// Shared static state; Initialize must run before DataPaths is read.
    /// </summary>
    public static class ReportContext
    {
        private static ErrorLogger logger;

        public static DataPathProvider DataPaths;

        private static HostContext hostContext;

        public static ErrorLogger GetLogger()
        {
            return logger;
        }

        public static void SetLogger(ErrorLogger value)
        {
            logger = value;
        }

        public static HostContext GetHostContext()
        {
            return hostContext;
        }

        public static void SetHostContext(HostContext value)
        {
            hostContext = value;
        }

        public static void Initialize(HostContext context)
        {
            SetHostContext(context);
            DataPaths = context.CRy54xYyBKR();
            // Logger is named "HeatMap"; GetLogger returns null until this runs, which callers
            // guard with ?.
            SetLogger(context.Wlx54dQPvha().Nlg572n0Abe("HeatMap"));
        }
    }
}
