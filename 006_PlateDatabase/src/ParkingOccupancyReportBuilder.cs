/*
 * Produces the parking occupancy summary from car records and archived parking-zone events, as a
 * single CSV text or a single Excel file. Both public methods rebuild the data from the store and
 * archive on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ScheduledReports.ReportResults;
using AutoVPRSPlugin;
using PlateRecognition.Settings;

namespace PlateDatabase
{
    internal class ParkingOccupancyReportBuilder
    {
        private readonly ICarStore carStore;
        private readonly ArchiveEventQuery archiveEventQuery;
        private readonly PlateExport.ParkingReportExporter reportWriter;

        public ParkingOccupancyReportBuilder(ICarStore carStore, Framework.ChannelInfoSource channelInfoSource)
        {
            this.carStore = carStore;
            archiveEventQuery = new ArchiveEventQuery(channelInfoSource);
            reportWriter = new PlateExport.ParkingReportExporter();
        }

        /// <summary>
        /// Returns one CsvReport with an empty name, holding the CSV text of the vehicles in the
        /// snapshot.
        /// </summary>
        public List<CsvReport> CreateSummaryCsv(Dictionary<Guid, ParkingZoneSettings> parkingZones, PlateScheduledReportSettings settings)
        {
            PlateExport.ParkingZoneSnapshot reportData = CreateReportData(parkingZones, settings);
            return new List<CsvReport>
                    {
                        new CsvReport(string.Empty, reportWriter.BuildCsvText(reportData.GetVehicles()))
                    };
        }

        /// <summary>
        /// Same data as the CSV path, serialized to a single Excel byte array.
        /// </summary>
        public List<byte[]> CreateSummaryFiles(Dictionary<Guid, ParkingZoneSettings> parkingZones, PlateScheduledReportSettings settings)
        {
            PlateExport.ParkingZoneSnapshot reportData = CreateReportData(parkingZones, settings);
            var bytes = reportWriter.ToExcelBytes(reportData.GetVehicles());
            return new List<byte[]> { bytes };
        }

        /// <summary>
        /// The full record list is passed to the archive query so group filtering can map groups to
        /// plates. Records are also indexed by plate for the builder; ToDictionary throws on a
        /// duplicate or null plate number. The snapshot is built up to the end of the report
        /// period.
        /// </summary>
        private PlateExport.ParkingZoneSnapshot CreateReportData(Dictionary<Guid, ParkingZoneSettings> parkingZones, PlateScheduledReportSettings settings)
        {
            var records = carStore.GetRecords();
            var recordsByPlate = records.ToDictionary(m => m.LicensePlateNumber, p => p);
            var events = archiveEventQuery.GetArchiveEvents(settings, parkingZones, records);
            var until = settings.Period.EndTimeUtc;
            return new PlateExport.ParkingRecordBuilder(parkingZones, recordsByPlate).BuildParkingRecords(events, until, TimeSpan.Zero, TimeSpan.Zero, new List<int>(), false);
        }
    }
}
