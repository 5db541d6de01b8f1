using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using FaceRecognition;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using FaceRecognition.Events;
using FaceRecognition.Settings;
using FaceRecognitionSupport;
using Gardalor.Archiving;
using Gardalor.Rest.Exceptions;
using Tests.PluginLoading;
using Xunit;

namespace Tests.FaceRecognitionCommon
{
    public class FaceRecognitionTests
    {
        [Fact]
        public void LoadedPluginRegistersTheFaceEventsAndConvertsAFoundFaceForClients()
        {
            var registry = PluginFolder.Load(null, "019_FaceRecognition");

            Assert.Equal("FaceRecognition.Common", registry.Plugins[new Guid("504C9D9B-259E-498C-B4D4-D3B55BCC76DD")].Name);
            Assert.Equal(new[] { "FaceDetectedNotifyEvent", "NnEngineNotInitializedEvent", "FdbLoadErrorEvent", "FdbLoadErrorFixedEvent",
                    "CacheLoadedEvent", "FaceHighTemperatureAlarm", "FaceRectsUpdatedEvent" },
                registry.EventTypes.Select(t => t.Name));
            var face = new FaceDetectedNotifyEvent(new DateTime(2026, 1, 1), Guid.NewGuid(), "", true, "Doe", "Jane", "", "staff, guests,,",
                "", new Rect(0.1, 0.2, 0.3, 0.4), null, 0.93, 30, FaceGender.Female, new byte[] { 1, 2, 3 }, FaceEmotion.Neutral, 0.5, Guid.NewGuid(), false, false);
            var dto = registry.FindEventConverter(typeof(FaceDetectedNotifyEvent)).Convert(face);
            object Member(string name) => dto.GetType().GetProperty(name)?.GetValue(dto) ?? dto.GetType().GetField(name).GetValue(dto);
            Assert.Equal(new[] { "staff", "guests" }, (IEnumerable<string>)Member("Groups"));
            Assert.Equal("AQID", Member("FaceImageBase64"));
            Assert.Equal(0.3, (double)Member("RecWidth"), 6);
            var alarm = new FaceHighTemperatureAlarm(DateTime.UtcNow, 37.84, 0, 0, 0.1, 0.1);
            Assert.ThrowsAny<ArgumentException>(() => registry.FindEventConverter(typeof(FaceDetectedNotifyEvent)).Convert(alarm));
            Assert.EndsWith(": 37.8 °C", alarm.GetDescription(null).GetCombinedText());
        }

        [Fact]
        public void VisitorReportPartsAddUpPositionByPosition()
        {
            var empty = new Dictionary<FaceGender, int>();
            BuildVisitorReportCommandResult Part(List<int> visitors, int women) => new BuildVisitorReportCommandResult(visitors,
                new Dictionary<FaceGender, int> { { FaceGender.Female, women } }, new Dictionary<SelectedAgeRangeUpperValue, int>(), new List<int>(), empty,
                new Dictionary<SelectedAgeRangeUpperValue, int>(), new Dictionary<SelectedEmotion, int>(), new Dictionary<SelectedEmotion, int>(), false, Guid.Empty, 0.5);

            var merged = BuildVisitorReportCommandResult.MergeResults(new[] { Part(new List<int> { 1, 2 }, 1), Part(new List<int> { 3, 4, 5 }, 2) });

            Assert.Equal(new[] { 4, 6, 5 }, merged.VisitorsCounts);
            Assert.Equal(3, merged.GenderCounts[FaceGender.Female]);
        }

        [Fact]
        public void ReportFiltersCompareTheNameColumnsAndTheChosenDemographics()
        {
            var options = FaceReportQueryBuilder.AddTextFilters(new RawQueryOptions(), "Doe", null, null);
            var ages = new Dictionary<SelectedAgeRangeUpperValue, bool> { { SelectedAgeRangeUpperValue.Young, true }, { SelectedAgeRangeUpperValue.Senior, false } };
            options = FaceReportQueryBuilder.AddDemographicFilters(options, SelectedGender.Male, ages, SelectedEmotion.Positive | SelectedEmotion.Neutral);

            var items = options.Comparisons.SelectMany(c => c).ToList();
            Assert.Contains(items, i => i.ColIndex == 2 && i.DbDataComparisonTypes == ArchiveDbDataComparisonTypes.Like && (string)i.Data == "%Doe%");
            Assert.Contains(items, i => i.ColIndex == 1 && (bool)i.Data);
            Assert.Contains(items, i => i.ColIndex == 14 && (int)i.Data == 2);
            Assert.Contains(items, i => i.ColIndex == 18 && i.DbDataComparisonTypes == ArchiveDbDataComparisonTypes.NotEqual && (int)i.Data == 3);
            Assert.Contains(items, i => i.DbDataComparisonTypes == ArchiveDbDataComparisonTypes.SmallerOrEqual && Equals(i.Data, 18));
            Assert.DoesNotContain(items, i => i.ColIndex == 3);
        }

        [Fact]
        public void ChannelSettingsFromTheClientBecomeCompleteAndAreValidated()
        {
            var complete = CompleteFaceChannelSettings.ConvertFromLightSettings(LightFaceChannelSettings.GetDefaultSettings());
            var validator = new FaceChannelValidator();

            validator.Validate(complete);
            Assert.Throws<RestParsingException>(() => validator.Validate(new CompleteFaceChannelSettings(complete.MinObjectSize, complete.MaxObjectSize,
                complete.Zone, 85, 1, complete.FaceDetectorSenstivity, complete.TimeBetweenDetections, "bad id!", true, false)));
            Assert.Throws<RestParsingException>(() => validator.Validate(new CompleteFaceChannelSettings(complete.MinObjectSize, complete.MaxObjectSize,
                complete.Zone, 50, 1, complete.FaceDetectorSenstivity, complete.TimeBetweenDetections, "db_1", true, false)));
        }

        [Fact]
        public void DedicatedFaceDatabaseIsAccessibleOnlyWhileItsPortListens()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var settings = new GeneralSettings { IpAddress = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };

            Assert.True(settings.IsDatabaseServerAccessible().Wait(5000) && settings.IsDatabaseServerAccessible().Result);
            listener.Stop();
            Assert.False(settings.IsDatabaseServerAccessible().Result);
        }
    }
}
