using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class NetworkBandwidthProvider : INetworkMetrics
    {
        public double GetLinkSpeedMbps(NetworkInterface networkInterface)
        {
            double speedMbits;
            try
            {
                speedMbits = networkInterface.Speed;
            }
            catch
            {
                // return the default value - 8 Gbit/sec
                return 8192; 
            }
            // NetworkInterface.Speed is in bits per second, so dividing by 1024*1024 gives binary
            // megabits; 1,000,000,000 bps becomes 953.67.
            var speedMbytes = speedMbits / (1024 * 1024);
            return Math.Round(speedMbytes, 2);
        }

        private readonly Dictionary<string, double> previousTransfers = new Dictionary<string, double>();
        private readonly Dictionary<string, DateTime> previousTimes = new Dictionary<string, DateTime>();

        public double GetBandwidthMbps(NetworkInterface networkInterface)
        {
            // Mono on Linux implements the interface counters (all protocols) as GetIPv4Statistics only.
            var networkInterfaceStatistics = networkInterface.GetIPv4Statistics();
            var currentDateRecieveSum = networkInterfaceStatistics.BytesReceived;
            var currentDateSendSum = networkInterfaceStatistics.BytesSent;
            // The byte total is divided by 131072 (1024*1024/8), which gives megabits. For
            // example, 1,048,576 bytes becomes 8.
            var tempTransferMbytes = Math.Round((currentDateRecieveSum + currentDateSendSum) / (1024d * 1024d / 8d), 2);
            var time = DateTime.Now;

            double prevTransferMbytes;
            // On the first sample for an interface, the previous values equal the current ones, so
            // the difference is zero.
            if (!previousTransfers.TryGetValue(networkInterface.Id, out prevTransferMbytes))
                prevTransferMbytes = tempTransferMbytes;

            DateTime prevTime;
            if (!previousTimes.TryGetValue(networkInterface.Id, out prevTime))
                prevTime = time;

            previousTimes[networkInterface.Id] = time;
            previousTransfers[networkInterface.Id] = tempTransferMbytes;
            var timeSecondsDiff = (time - prevTime).TotalSeconds;

            // On the first call the time difference is zero, so the result is 0.
            // After that the result is megabits per second since the last call for this Id.
            if (timeSecondsDiff <= 0)
                return 0;
            return (tempTransferMbytes - prevTransferMbytes) / timeSecondsDiff;
        }
    }
}
