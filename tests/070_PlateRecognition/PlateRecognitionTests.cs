using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using PlateExport;
using Tests.PluginLoading;
using Xunit;

namespace Tests.PlateRecognition
{
    public class PlateRecognitionTests
    {
        [Fact]
        public void LoadedPluginRegistersThePlateEvents()
        {
            var registry = PluginFolder.Load(null, "070_PlateRecognition");

            Assert.Equal("PlateRecognition.Common", registry.Plugins[new Guid("AC0F04F7-218C-420A-A777-F45BAD8506A8")].Name);
            Assert.Equal(new[] { "PlateRecognizedEvent", "CmdUpBarrierEvent", "CmdDownBarrierEvent", "ParkingZoneCountChangedEvent",
                    "ParkingZoneStatusUpdatedEvent", "ParkingZoneCapacityEvent", "ZoneCountUpdatedVisualizationEvent" },
                registry.EventTypes.Select(t => t.Name));
            Assert.NotNull(global::PlateExport.SdkServices.Logger);
        }

        [Fact]
        public void ParkingReportQueriesGoInBatchesOfTwentyAndNoValuesStillGiveOne()
        {
            var values = Enumerable.Range(1, 45).Select(i => "P" + i).ToList();
            var batches = new List<RawQueryOptions>();
            ArchiveEventQuery.BuildQueryBatches(values, batches);
            Assert.Equal(3, batches.Count);

            var none = new List<string>();
            var single = new List<RawQueryOptions>();
            ArchiveEventQuery.BuildQueryBatches(none, single);
            Assert.Single(single);
            Assert.Equal(new[] { "-1" }, none);
        }
    }
}
