/*
 * Hooks a balancer to a synchronizer keyed by the decoder id and keeps it rebalancing on a
 * thread-pool task. Before each balance the balancer's own load is exchanged for the other
 * clients' totals, and the controller parameters are cut by what the others use. After each
 * balance the new load is published again. The loop has no exit, so the task runs until something
 * throws.
 */
namespace FrameDecoding
{
    using System.Threading.Tasks;

    internal class BalanceScheduler
    {
        public static void StartBalancing(DxvaBalancer balancer, ControllerParams parameters, IDecoderInfo decoderInfo, int delayMs)
        {
            var synchronizer = new SharedDxvaInfoSynchronizer(decoderInfo.DecoderId);
            // Example: Rate 100 and othersMps 40 leave 60, so Denoise becomes 42 and Sharpness 54.
            balancer.BeforeBalance += () => ApplySharedLimits(balancer, synchronizer, parameters, decoderInfo);
            balancer.AfterBalance += () => PublishLoad(balancer, synchronizer);
            Task.Run(() => RunRebalanceLoop(balancer, delayMs));
        }

        static async Task RunRebalanceLoop(DxvaBalancer balancer, double delayMs)
        {
            while (true)
            {
                balancer.Rebalance();
                // delayMs arrives as an int but is held as a double here, and the cast back
                // truncates any fraction.
                await Task.Delay((int)delayMs).ConfigureAwait(false);
            }
        }

        static void ApplySharedLimits(DxvaBalancer balancer, SharedDxvaInfoSynchronizer synchronizer, ControllerParams parameters, IDecoderInfo decoderInfo)
        {
            balancer.GetCount(out double mps, out int count);
            synchronizer.SyncClientsInfo(mps, count, out double othersMps, out int othersCount);
            parameters.Denoise = (decoderInfo.Format.Rate - othersMps) * 0.7;
            parameters.Sharpness = (decoderInfo.Format.Rate - othersMps) * 0.9;
            parameters.Gamma = decoderInfo.Format.Format - othersCount;
        }

        static void PublishLoad(DxvaBalancer balancer, SharedDxvaInfoSynchronizer synchronizer)
        {
            balancer.GetCount(out double mps, out int count);
            synchronizer.SyncClientsInfo(mps, count, out double othersMps, out int othersCount);
        }
    }
}
