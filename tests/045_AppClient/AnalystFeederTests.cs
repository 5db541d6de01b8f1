using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using App.Client.PluginLoading;
using PluginContracts;
using MelteRo.Providing;
using Xunit;
using Gardalor.PluginHosting;

namespace Tests.PluginLoading
{
    public class AnalystFeederTests
    {
        [Guid("0D1C6C33-8C1E-4C53-9D6B-6A8B5B0C7E11")]
        public class QueuedAnalyst : RealTimeFrameProviderPlugin
        {
            public static readonly ManualResetEventSlim Gate = new ManualResetEventSlim();
            public static readonly List<int> Seconds = new List<int>();
            public static int ThreadId;

            public override bool IsAsynchronous() => true;
            public override void StartSession(Guid provider, EventsDeclaration e, DataProvidingStartingParameters p) { }
            public override void ProcessFrame(FrameEvent frameEvent, FrameData frame, ProducedEvents producedEvents)
            {
                Gate.Wait();
                ThreadId = Thread.CurrentThread.ManagedThreadId;
                lock (Seconds) Seconds.Add(frameEvent.GetTime().Second);
            }
            public override OutputData PassThroughOutput(Guid frameProvider, DataObtainingParameters data, OutputData outputData) => outputData;
            public override void Dispose() { }
        }

        private class Descriptor : IPluginDescriptor
        {
            public Guid Id => Guid.NewGuid();
            public string Name => "queued";
            public string Manufacturer => "";
            public void Initialize(IPluginRegistrar host) => host.RegisterAnalyst(typeof(QueuedAnalyst));
        }

        [Fact]
        public void AsynchronousAnalystTakesFramesOnItsOwnThreadDroppingTheOldestWhenBehind()
        {
            var registry = new PluginRegistry(null);
            registry.Add(new Descriptor());
            var channel = Guid.NewGuid();
            var feeder = new AnalystFeeder(registry, (c, e, a) => { });
            feeder.Start(new[] { new AnalystChannelSetting(channel, typeof(QueuedAnalyst).GUID, null) });

            for (var i = 0; i < 40; i++)
                feeder.OnFrame(channel, new DateTime(2026, 1, 1, 12, 0, i), new Rect[0]);
            QueuedAnalyst.Gate.Set();
            SpinWait.SpinUntil(() => { lock (QueuedAnalyst.Seconds) return QueuedAnalyst.Seconds.Contains(39); }, 5000);
            feeder.Dispose();

            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, QueuedAnalyst.ThreadId);
            Assert.Equal(Enumerable.Range(15, 25), QueuedAnalyst.Seconds.Where(s => s >= 15));
            Assert.True(QueuedAnalyst.Seconds.Count <= AnalystFeeder.MaxQueuedFrames + 1);
            Assert.Throws<InvalidOperationException>(() => feeder.Start(new[] { new AnalystChannelSetting(channel, Guid.NewGuid(), null) }));
        }
    }
}
