/*
 * Chooses one balancing action: move subscribers from GPU to CPU, from CPU to GPU, or do nothing.
 * The constructor reads every limit and load figure once, so each instance judges a single
 * snapshot, and a new instance is needed to see changed load. With the balancer flag set, only
 * loaded subscribers are considered, for moving to the CPU. Without it, stale subscribers are
 * moved first. Then an overload moves one loaded subscriber. Only after both does a CPU-to-GPU
 * move get tried.
 */
namespace FrameDecoding
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Gardalor.Decoders.DecodingServer.ClientSide.Dxva;
    using BufferContracts;
    using Contracts;

    internal class GpuLoadBalancer
    {
        readonly IImageAdjustments m_gpuInfo;
        readonly IFrameResolver m_displayInfo;
        readonly DecoderLoadRegistry m_hardwareInfo;
        readonly bool m_useBalancer;
        readonly bool m_isGpuEngineOverloaded;
        readonly bool m_isGpuOverloaded;
        readonly double m_servMaxDecodingChannelsCount;
        readonly double m_servMaxDecodingMps;
        readonly double m_servMaxDecodingDelayMs;
        readonly int m_gpuBusyCount;
        readonly double m_gpuMps;
        readonly double m_gpuDelayMs;

        readonly Logger m_logger = ErrorReporter.GetLogger("HwAccelerationBalancerInfo");

        public GpuLoadBalancer(IImageAdjustments gpuInfo, DecoderLoadRegistry hwInfo, IFrameResolver displayInfo, bool useBalancer)
        {
            m_gpuInfo = gpuInfo;
            m_hardwareInfo = hwInfo;
            m_displayInfo = displayInfo;
            m_useBalancer = useBalancer;
            m_isGpuEngineOverloaded = m_gpuInfo.IsActive();
            m_isGpuOverloaded = m_gpuInfo.IsReady();
            // The channel and megapixel limits come from Gamma and Denoise. The delay thresholds
            // are read later from Hue and Saturation, not from the Sharpness value stored here.
            m_servMaxDecodingChannelsCount = m_gpuInfo.Gamma;
            m_servMaxDecodingDelayMs = m_gpuInfo.Sharpness;
            m_servMaxDecodingMps = m_gpuInfo.Denoise;
            m_gpuBusyCount = m_hardwareInfo.CountEntries();
            m_gpuMps = m_hardwareInfo.GetTotalMegapixelsPerSecond();
            m_gpuDelayMs = m_hardwareInfo.GetAverageUsage();
        }

        [SuppressMessage("ReSharper", "SpecifyACultureInStringConversionExplicitly")]
        public BalanceConfig ComputeBalance()
        {
            if (this.m_useBalancer)
            {
                var listGpuToCpu = m_hardwareInfo.GetLoadedSubscribers();
                if (IsNeedGpuOverloadTransfer(listGpuToCpu, out var result))
                {
                    return result;
                }

                // With the balancer flag set, the CPU-to-GPU step below is never reached.
                return new BalanceConfig(BalanceType.None, new List<SubscriberKey>());
            }
            else
            {
                var listGpuToCpu = m_hardwareInfo.GetStaleSubscribers();
                if (IsNeedGpuOverloadTransfer(listGpuToCpu, out var result))
                {
                    return result;
                }

                // This returns true even when no loaded subscriber exists, and then the result is
                // None. An overloaded GPU therefore still blocks the CPU-to-GPU check.
                if (IsNeedTransferGpuToCpuForEngineOrDecoderOverload(out var result1))
                {
                    return result1;
                }
            }

            // The bool result is ignored. The out config stays None unless some subscriber
            // qualifies.
            IsPossibleTransferCpuToGpu(out var resultCpuToGpu);
            return resultCpuToGpu;
        }

        bool IsNeedGpuOverloadTransfer(List<SubscriberKey> listGpuToCpu, out BalanceConfig actionGpuToCpu)
        {
            // The out value is preset to None so callers get a usable config when this returns
            // false.
            actionGpuToCpu = new BalanceConfig(BalanceType.None, new List<SubscriberKey>());
            if (!listGpuToCpu.Any())
            {
                return false;
            }

            actionGpuToCpu = new BalanceConfig(BalanceType.GpuToCpu, listGpuToCpu);
            return true;
        }

        bool IsNeedTransferGpuToCpuForEngineOrDecoderOverload(out BalanceConfig actionGpuToCpu)
        {
            actionGpuToCpu = new BalanceConfig(BalanceType.None, new List<SubscriberKey>());
            // Any one limit being exceeded is enough. Example: 5 busy channels against a limit of
            // 4 triggers a transfer even when megapixels and delay are within bounds.
            if (m_gpuBusyCount > m_servMaxDecodingChannelsCount ||
                m_gpuMps > m_servMaxDecodingMps ||
                m_gpuDelayMs > m_gpuInfo.Hue)
            {
                // Не хватает ресурсов видеокарты. Значит нужно передавать на CPU
                var list = m_hardwareInfo.GetLoadedSubscribers();
                if (!list.Any())
                {
                    // Просто не хватает мощности видеокарты
                    return true;
                }

                // At most one subscriber moves per decision, taken in the order
                // GetLoadedSubscribers returns them.
                var one = list.First();
                var resultList = new List<SubscriberKey> { one };
                m_logger.Trace(string.Format(
                    "The system found a shortage of video card resources: a subscriber transfer ({0}) Gpu -> Cpu. {1}",
                    one.SubscriberId(), GetDebugInfo()));
                actionGpuToCpu = new BalanceConfig(BalanceType.GpuToCpu, resultList);
                return true;
            }

            return false;
        }

        bool IsPossibleTransferCpuToGpu(out BalanceConfig actionGpuToCpu)
        {
            actionGpuToCpu = new BalanceConfig(BalanceType.None, new List<SubscriberKey>());
            // The first test leaves room for exactly one more channel. With a limit of 4, a busy
            // count of 3 passes because 4 <= 4, while a busy count of 4 fails. All five conditions
            // must hold.
            if (m_gpuBusyCount + 1 <= m_servMaxDecodingChannelsCount
                && m_gpuMps <= m_servMaxDecodingMps
                && m_gpuDelayMs <= m_gpuInfo.Saturation
                && !m_isGpuEngineOverloaded
                && !m_isGpuOverloaded)
            {
                // Each candidate is tested on its own against the same snapshot, and their loads
                // are not summed. The list can therefore hold several subscribers that each fit
                // alone.
                var subscribeList = m_hardwareInfo.GetAllSubscribers().Where(CanTransferToGpu).ToList();
                if (subscribeList.Any())
                {
                    m_logger.Trace(string.Format(
                        "The system is enough resources for transfer ({0}) CPU subscribers -> GPU. {1}",
                        subscribeList.Count, GetDebugInfo()));
                    actionGpuToCpu = new BalanceConfig(
                        BalanceType.CpuToGpu, 
                        subscribeList);
                    return true;
                }
            }

            return false;
        }

        bool CanTransferToGpu(SubscriberKey item)
        {
            var resolution = m_displayInfo.Resolve(item.ChannelResolution().Key());
            // A resolution for which IsSupported returns true is excluded from moving to the GPU.
            if (m_gpuInfo.IsSupported(resolution))
            {
                return false;
            }

            // The load is estimated with a fixed rate argument of 25, not the subscriber's actual
            // rate.
            var mps = new SubscriberLoad(resolution, 25).MegapixelsPerSecond;
            // Example: current load 40, candidate 5 and limit 50 give 45 <= 50, so the candidate
            // qualifies if a channel is free.
            return m_gpuBusyCount + 1 <= m_servMaxDecodingChannelsCount 
                   && m_gpuMps + mps <= m_servMaxDecodingMps;
        }
        
        /// <summary>
        /// Used only in trace messages. It shows the snapshot figures that drove the decision.
        /// </summary>
        string GetDebugInfo()
        {
            return $"busyCount={m_gpuBusyCount}; busyMps={m_gpuMps}; delayMs={m_gpuDelayMs}; " +
                $"isGpuOverloaded={m_isGpuOverloaded}; " +
                $"isGpuEngineOverloaded={m_isGpuEngineOverloaded}; " +
                $"maxDecodingChannels={m_servMaxDecodingChannelsCount}; " +
                $"maxDecodeDelayMsWhenGpuDisable={m_servMaxDecodingDelayMs}; " +
                $"maxDecodingMpsWhenGpuEnable={m_servMaxDecodingMps}; ";
        }
    }
}
