/*
 * Sends raw command bytes and awaits a WatchdogResponse within a timeout.
 */
using System.Threading.Tasks;

namespace App.Client
{
    internal interface ICommandSender
    {
        Task<WatchdogResponse> SendCommandAsync(byte[] command, int timeout);
    }
}
