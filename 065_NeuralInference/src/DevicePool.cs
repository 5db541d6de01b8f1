/*
 * Hands out compute devices round-robin from queues kept in a static dictionary keyed by pool id,
 * so every DevicePool built with the same id shares one rotation. The first constructor call for
 * an id asks the current framework's device provider for its devices and builds the queue; later
 * calls for that id reuse it. Every read and change of the dictionary and queues happens under one
 * static lock.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AnalyseTools.NeuralNetworks;
    using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;

    public class DevicePool
    {
        private static readonly object SyncRoot = new object();
        private static readonly Dictionary<Guid, Queue<ComputeDevice>> DeviceQueues = new Dictionary<Guid, Queue<ComputeDevice>>();

        private readonly Guid poolId;

        /// <summary>
        /// firstGpuOnly only matters when the queue for this id is first built; a later pool with
        /// the same id and a different flag gets the existing queue.
        /// </summary>
        public DevicePool(Guid id, bool firstGpuOnly)
        {
            poolId = id;
            lock (SyncRoot)
            {
                if (DeviceQueues.ContainsKey(id))
                {
                    return;
                }

                ILabelSource devices;
                switch (FrameworkLocator.GetFramework())
                {
                    case FrameworkType.NotFound:
                        devices = new NoFrameworkDeviceProvider();
                        break;

                    case FrameworkType.TensorRT:
                        devices = new TensorRtDeviceProvider();
                        break;

                    case FrameworkType.Tensorflow:
                        devices = new TensorflowDeviceProvider();
                        break;

                    // A framework value outside the three cases throws before any queue is stored,
                    // so a later constructor with the same id tries again.
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                var gpus = devices.GetLabels();
                DeviceQueues[id] = BuildQueue(firstGpuOnly, gpus);
            }
        }

        public ComputeDevice NextDevice()
        {
            lock (SyncRoot)
            {
                // Dequeue then re-enqueue rotates the queue: with [A, B] this returns A and leaves
                // [B, A], so the next call returns B.
                var gpu = DeviceQueues[poolId].Dequeue();
                DeviceQueues[poolId].Enqueue(gpu);
                return gpu;
            }
        }

        private static Queue<ComputeDevice> BuildQueue(bool firstGpuOnly, IReadOnlyList<ComputeDevice> devices)
        {
            Queue<ComputeDevice> queue = new Queue<ComputeDevice>();

            // With no GPU at all the queue holds just the first device, whatever its type; an
            // empty list throws at First, because All is true for an empty sequence.
            if (devices.All(dev => dev.Type() != DeviceType.GPU))
            {
                queue.Enqueue(devices.First());
                return queue;
            }

            foreach (var gpu in devices)
            {
                if (gpu.Type() != DeviceType.GPU)
                {
                    continue;
                }

                queue.Enqueue(gpu);
                // Stopping after the first GPU leaves a one-entry queue, so NextDevice returns
                // that same GPU every time.
                if (firstGpuOnly)
                {
                    return queue;
                }
            }

            return queue;
        }
    }
}
