using System;
using MelteRo.Watchdog;

namespace App.Client
{
    /// <summary>
    /// The command the watchdog board failed to answer.
    /// </summary>
    internal class WatchdogCommandEventArgs : EventArgs
    {
        public WatchdogCommandEventArgs(WatchdogCommandType commandType)
        {
            CommandType = commandType;
        }

        public WatchdogCommandType CommandType { get; }
    }
}
