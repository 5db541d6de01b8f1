/*
 * Background worker contract that asynchronously turns a socket into NetworkSettings.
 */
using Contracts;

namespace PeerConnectionManagement
{
    internal interface IConnectionAcceptor : IBackgroundWorker
    {
        System.Threading.Tasks.Task<NetworkSettings>
        AcceptAsync(System.Net.Sockets.Socket socket);
    }
}
