using Gardalor.ClientServer.WebSockets;

namespace RequestProcessors
{
    /// <summary>
    /// The controller under the names its readers call: status and ratio, and the frame count it adds.
    /// </summary>
    partial class ConnectionLoadController
    {
        public void IncreaseFrameInProcessor(int countOfMsg) => AddMsg(countOfMsg);
        public ConnectionOverloadStatus GetOverloadStatus() => ConnectionStatus;
        public ConnectionOverloadStatus GetConnectionStatus() => ConnectionStatus;
        public double Speed => Ratio;
        public double GetLoadRatio() => Ratio;
    }
}
