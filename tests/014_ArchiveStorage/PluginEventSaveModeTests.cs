using System;
using System.Collections.Generic;
using System.Linq;
using ActivityMonitoring.Common;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;
using ZoneAlert = global::PeopleCounting.Common.PeopleCountingZoneAlertEvent;
using AbandonedAlert = global::AbandonedObject.Common.AbandonedObjectAlertEvent;
using HeatMapDump = global::HeatMaps.Common.HeatMapDbDumpEvent;
using Face = global::FaceRecognition.Events.FaceDetectedNotifyEvent;

namespace Tests.ArchiveStorage
{
    // The plug-ins' event types as the server hands them to the archive (ConfigHub.RegisterSaveable), written by their save modes.
    public partial class ArchiveStorageTests
    {
        [Fact]
        public void PluginEventsAreWrittenByTheStoreTheirSaveModeMeans()
        {
            ArchiveCommon.ConfigHub.GetInstance().RegisterSaveable(new[] { typeof(ActivityMonitoringReportEvent),
                typeof(ZoneAlert), typeof(AbandonedAlert), typeof(HeatMapDump) });
            var drive = NewDrive("p1");
            SetUp(config, settings, drive);
            var archive = Start(drive, true);
            var initiator = new SystemInitiator(SystemInitiatorTypes.ArchiveModule);
            var zone = Guid.NewGuid();
            // not saved (and the user cannot change it), then a report (the event only), a heat map, an alert saved both ways
            archive.AddEvent(CoreEvent.CreateChannelEvent(channel, new ZoneAlert("Door") { EventTime = T0.AddSeconds(1) }, initiator, EventCategories.Alarm));
            archive.AddEvent(CoreEvent.CreateChannelEvent(channel, new ActivityMonitoringReportEvent(zone, Activity.Active) { EventTime = T0.AddSeconds(2) }, initiator, EventCategories.Info));
            // 054's stored heat map (saved "automatic and forced"): its activity field is kept with it
            var dump = Tests.HeatMaps.HeatMapArchive.Dump(5, 9, 200, 3600);
            dump.EventTime = T0.AddSeconds(2);
            archive.AddEvent(CoreEvent.CreateChannelEvent(channel, dump, initiator, EventCategories.Info));
            var alert = new AbandonedAlert(Guid.NewGuid(), zone, new System.Windows.Rect(0.1, 0.2, 0.3, 0.4), T0) { EventTime = T0.AddSeconds(3) };
            archive.AddEvent(CoreEvent.CreateChannelEvent(channel, alert, initiator, EventCategories.Alarm));

            var channels = SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { channel });
            var types = SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(ZoneAlert).GUID, typeof(ActivityMonitoringReportEvent).GUID, typeof(AbandonedAlert).GUID });
            Func<Type, List<IArchiveEvent>> special = type =>
            {
                archive.FindSpecialEvents(new FindSpecialEventsOptions(channels, type.GUID, SelectedItems<EventCategories>.CreateAll(),
                    T0.AddMinutes(-1), T0.AddMinutes(1), true, 0, 100, null, ArchiveTypes.Video, null), out var events);
                return events ?? new List<IArchiveEvent>();
            };
            List<IArchiveEventWithInitiator> log = null;
            Assert.True(Wait(() => archive.FindUnifiedLogEvents(new FindUnifiedLogEventsOptions(channels, SelectedItems<EventCategories>.CreateAll(),
                types, T0.AddMinutes(-1), T0.AddMinutes(1), SelectedItems<EventInitiatorTypes>.CreateAll(),
                SelectedItems<Guid>.CreateAll(), true, 0, 100, null, ArchiveTypes.Video), out log) > 0, 30000));
            Assert.True(Wait(() => special(typeof(AbandonedAlert)).Count > 0, 30000));

            var report = Assert.IsType<ActivityMonitoringReportEvent>(special(typeof(ActivityMonitoringReportEvent)).Single().RawEvent);
            Assert.Equal(new object[] { zone, (int)Activity.Active }, new object[] { report.ZoneId, report.ZoneActivity });
            var heat = Assert.IsType<HeatMapDump>(special(typeof(HeatMapDump)).Single().RawEvent);
            Assert.Equal(new object[] { 40, 30, "3600" }, new object[] { heat.Width, heat.Height, heat.Comment });
            Assert.Equal(dump.SerializedAggregator, heat.SerializedAggregator);
            Assert.Equal(alert.Id, Assert.IsType<AbandonedAlert>(log.Single().RawEvent).Id);
            Assert.Empty(special(typeof(ZoneAlert)));
        }

        [Fact]
        public void TheFaceReportsAgeRangesAreSearchedBetweenTheirBounds()
        {
            ArchiveCommon.ConfigHub.GetInstance().RegisterSaveable(new[] { typeof(Face) });
            var drive = NewDrive("p1");
            SetUp(config, settings, drive);
            var archive = Start(drive, true);
            foreach (var age in new[] { 18, 25, 30 })
                archive.AddEvent(CoreEvent.CreateChannelEvent(channel, new Face(T0.AddSeconds(age), Guid.NewGuid(), "", false, null, null, null, null, null,
                    new System.Windows.Rect(0.1, 0.1, 0.2, 0.2), null, 0.9, age, FaceRecognition.Common.FaceGender.Female, null, default, 0.8, Guid.NewGuid(), false, false),
                    new SystemInitiator(SystemInitiatorTypes.ArchiveModule), EventCategories.Info));
            // 019's adult range (18, 30], as the visitor report asks it
            var adult = FaceRecognitionSupport.FaceReportQueryBuilder.AddDemographicFilters(new RawQueryOptions(), FaceRecognition.SelectedGender.Both,
                new Dictionary<FaceRecognition.SelectedAgeRangeUpperValue, bool> { [FaceRecognition.SelectedAgeRangeUpperValue.Adult] = true,
                    [FaceRecognition.SelectedAgeRangeUpperValue.Senior] = false }, FaceRecognition.SelectedEmotion.Positive
                    | FaceRecognition.SelectedEmotion.Neutral | FaceRecognition.SelectedEmotion.Negative);
            var channels = SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { channel });
            Func<RawQueryOptions, List<IArchiveEvent>> faces = query =>
            {
                archive.FindSpecialEvents(new FindSpecialEventsOptions(channels, typeof(Face).GUID, SelectedItems<EventCategories>.CreateAll(),
                    T0.AddMinutes(-1), T0.AddMinutes(1), true, 0, 100, null, ArchiveTypes.Video, query), out var events);
                return events ?? new List<IArchiveEvent>();
            };
            Assert.True(Wait(() => faces(null).Count == 3, 30000));
            Assert.Equal(new[] { 25, 30 }, faces(adult).Select(e => ((Face)e.RawEvent).Age).OrderBy(age => age));
        }
    }
}
