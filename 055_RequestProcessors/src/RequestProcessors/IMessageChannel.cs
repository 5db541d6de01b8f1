/*
 * A disposable message channel with a connection state and a remote address that sends string
 * messages.
 */
using System;

namespace RequestProcessors
{
    internal interface IMessageChannel : IDisposable
    {
        bool IsConnected { get; }
        string GetRemoteAddress();
        void SendMessage(string message);
    }
}
