using System;

namespace ServerCore
{
    /// <summary>
    /// Writes the server's own events (code and text) to the server log; code 0 (the server going
    /// down) then runs the callback registered for it, once.
    /// </summary>
    public class EventLogger
    {
        private Action pendingCallback;

        public void RegisterCallback(Action callback) => pendingCallback = callback;

        public void LogEvent(int code, string text)
        {
            LoggerFactory.GetLogger("ServerEvents").Info("Event " + code + (string.IsNullOrEmpty(text) ? "" : ": " + text));
            if (code == 0)
            {
                var callback = pendingCallback;
                pendingCallback = null;
                callback?.Invoke();
            }
        }
    }

    /// <summary>
    /// Ends the server process (Exit), or ends it for the updater to replace it (DoUpdate). The host may
    /// set how (default: the process exits with the code).
    /// </summary>
    public static class ProcessControl
    {
        public static Action<int> ExitAction { get; set; } = Environment.Exit;
        public static Action<int> UpdateAction { get; set; } = Environment.Exit;

        public static void Exit(int code) => ExitAction(code);
        public static void DoUpdate(int code) => UpdateAction(code);
    }
}
