using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoVPRSPlugin.Core.Events;
using OfficeOpenXml;
using PlateRecognition.Common;
using PlateRecognition.Export;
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
            Assert.DoesNotContain(typeof(global::PlateRecognition.Events.SetZoneCountEvent).GUID, registry.EventTypes.Select(t => t.GUID));
            Assert.NotNull(global::PlateExport.SdkServices.Logger);
        }

        [Fact]
        public void ParkingReportQueriesGoInBatchesOfTwentyAndNoValuesStillGiveOne()
        {
            var values = Enumerable.Range(1, 45).Select(i => "P" + i).ToList();
            var batches = new List<RawQueryOptions>();
            ArchiveEventQuery.BuildQueryBatches(values, batches);
            Assert.Equal(3, batches.Count);

            // The report pages each batch on its own: 1500 events of the first batch (a second apart), three of the
            // second between them, none of the third.
            var t = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            var stored = new[] { Enumerable.Range(0, 1500).Select(i => t.AddSeconds(i)), new[] { 10.5, 1200.5, 1400.5 }.Select(t.AddSeconds), new DateTime[0] };
            var archive = Tests.HeatMaps.Fake<Gardalor.Common.IArchiveService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["FindSpecialEvents"] = a =>
                {
                    var r = (Gardalor.Common.FindSpecialEventsRequest)a[0];
                    return new FindSpecialEventsResult(null, stored[batches.FindIndex(b => ReferenceEquals(b, r.QueryOptions))].Where(e => e >= r.StartTime).Take(r.Limit)
                        .Select(e => Tests.HeatMaps.Fake<Gardalor.RealTimeFrameProviding.IArchiveEvent>.Create(new Dictionary<string, Func<object[], object>> { ["RawEvent"] = b => new AutoVPRSPlugin.PlateRecognizedEvent("AB123C", "NL", e, 0, 0, 0, 0, 0, 1, 0) })).ToArray());
                }
            });
            var events = ArchiveEventQuery.FetchAllArchiveEvents(new Markers.ArchiveQueryClient(archive), Gardalor.SelectedItemsStrict<Guid>.CreateStrictNothing(), Guid.Empty, batches, t, t.AddHours(1));
            Assert.Equal(1503, events.Select(e => e.RawEvent.EventTime).Distinct().Count());
            Assert.Equal(1503, events.Count);

            var none = new List<string>();
            var single = new List<RawQueryOptions>();
            ArchiveEventQuery.BuildQueryBatches(none, single);
            Assert.Single(single);
            Assert.Equal(new[] { "-1" }, none);
        }

        [Fact]
        public void CountingReportIsExportedAsExcelAndAsTwoCsvFiles()
        {
            var t = new DateTime(2026, 12, 13, 9, 0, 0, DateTimeKind.Utc);
            var report = new CountingReport(new[] { new ChartBucket(t, t.AddHours(1), new List<string> { "North" }, 5, 3) },
                new[] { new ZoneActivityRow(t.AddMinutes(10), "North", 4, "AB123C", new List<CarGroup> { new CarGroup { Name = "Staff" } }, Directions.In) },
                new List<OccupancySample>());
            var dir = Path.Combine(Path.GetTempPath(), "report070-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);

            new ReportExporter().ExportAsync(report, ReportExportFormat.Xls, Path.Combine(dir, "report.xlsx")).Wait();
            using (var package = new ExcelPackage(new FileInfo(Path.Combine(dir, "report.xlsx"))))
            {
                var general = package.Workbook.Worksheets[1];
                Assert.Equal(new object[] { "North", "5", "3" }, new[] { general.Cells[2, 3].Value, general.Cells[2, 4].Value, general.Cells[2, 5].Value });
                var detailed = package.Workbook.Worksheets[2];
                Assert.Equal(new object[] { "North", "4", "AB123C", "Staff" }, new[] { detailed.Cells[2, 2].Value, detailed.Cells[2, 3].Value, detailed.Cells[2, 4].Value, detailed.Cells[2, 5].Value });
            }

            new ReportExporter().ExportAsync(report, ReportExportFormat.Csv, Path.Combine(dir, "report.csv")).Wait();
            Assert.EndsWith(";North;5;3", File.ReadAllLines(Path.Combine(dir, "report_general.csv"))[1]);
            Assert.Contains(";North;4;AB123C;Staff;", File.ReadAllLines(Path.Combine(dir, "report_detailed.csv"))[1]);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OccupancyOfEventsEndingExactlyOnAnHourKeepsTheLastEvents()
        {
            var zone = new global::PlateRecognition.Settings.ParkingZoneSettings("North");
            var t = new DateTime(2026, 12, 13, 10, 30, 0, DateTimeKind.Utc);
            var events = new[] { 0, 30, 30 }.Select((minutes, i) => Tests.HeatMaps.Fake<Gardalor.RealTimeFrameProviding.IArchiveEvent>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["RawEvent"] = a => new global::PlateRecognition.Events.ParkingZoneStatusUpdatedEvent("AB123C", zone.ZoneId, Directions.In, TimeSpan.Zero, false, i + 1, true, t.AddMinutes(minutes))
            })).ToList();

            var report = new CountingReportGenerator(new Dictionary<Guid, global::PlateRecognition.Settings.ParkingZoneSettings> { [zone.ZoneId] = zone }, new Dictionary<string, CarRecord>())
                .GetData(events, global::PlateRecognition.Report.Parking.Counting.ChartStep.Hour);
            Assert.Equal(new[] { 1, 3 }, report.TotalCountPerCells().Select(c => c.TotalAmount()));
        }

        [Fact]
        public void ParkingVisitsOfMoreThanADayKeepTheirDays()
        {
            var zone = new global::PlateRecognition.Settings.ParkingZoneSettings("North") { MaxAllowedTimeMinutes = 1500 };
            var t = new DateTime(2026, 12, 13, 9, 0, 0, DateTimeKind.Utc);
            var csv = new ParkingReportExporter().BuildCsvText(new[] { new ParkedVehicle("AB123C", t, t.AddHours(26), true, true, new List<CarGroup>(), zone, Guid.NewGuid()) });
            Assert.Contains(";26:00:00;North;;25:00:00;01:00:00", csv);
        }
    }
}
