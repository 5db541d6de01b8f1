/*
 * Produces the parking-zone counting report from car records and archived parking-zone events. The
 * CSV output has two parts: a "General" report from per-zone chart data and a "Detailed" report
 * from per-zone table data. The Excel output puts both into one file, and every call queries the
 * store and archive anew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ScheduledReports.ReportResults;
using AutoVPRSPlugin;
using PlateRecognition.Settings;

namespace PlateDatabase
{
    internal class ParkingZoneReportBuilder
    {
        private readonly ICarStore carStore;
        private readonly PlateExport.ReportExporter csvWriter;
        private readonly ArchiveEventQuery archiveEventQuery;

        public ParkingZoneReportBuilder(ICarStore carStore, Framework.ChannelInfoSource channelInfoSource)
        {
            this.carStore = carStore;
            archiveEventQuery = new ArchiveEventQuery(channelInfoSource);
            csvWriter = new PlateExport.ReportExporter();
        }

        /// <summary>
        /// Both CSV parts come from the same CountingReport, so chart and table reflect one fetch.
        /// </summary>
        public List<CsvReport> CreateCsvReports(Dictionary<Guid, ParkingZoneSettings> parkingZones, PlateScheduledReportSettings settings)
        {
            PlateExport.CountingReport reportData = CreateReportData(parkingZones, settings);
            return new List<CsvReport>
                    {
                        new CsvReport("General", csvWriter.BuildGeneralCsv(reportData.ChartDataByZone())),
                        new CsvReport("Detailed", csvWriter.BuildDetailedCsv(reportData.TableDataByZone()))
                    };
        }

        /// <summary>
        /// Passes both chart and table data to a single Excel export, returning one file.
        /// </summary>
        public List<byte[]> CreateReportFiles(Dictionary<Guid, ParkingZoneSettings> parkingZones, PlateScheduledReportSettings settings)
        {
            PlateExport.CountingReport reportData = CreateReportData(parkingZones, settings);
            var bytes = csvWriter.BuildExcelBytes(reportData.ChartDataByZone(), reportData.TableDataByZone());
            return new List<byte[]> { bytes };
        }

        /// <summary>
        /// Indexes records by plate for the generator; ToDictionary throws on a duplicate or null
        /// plate number. ChartStep from the settings is handed to GetData unchanged.
        /// </summary>
        private PlateExport.CountingReport CreateReportData(Dictionary<Guid, ParkingZoneSettings> parkingZones, PlateScheduledReportSettings settings)
        {
            var records = carStore.GetRecords();
            var recordsByPlate = records.ToDictionary(i => i.LicensePlateNumber, m => m);
            var events = archiveEventQuery.GetArchiveEvents(settings, parkingZones, records);
            return new PlateExport.CountingReportGenerator(parkingZones, recordsByPlate).GetData(events, settings.ChartStep);
        }
    }
}
