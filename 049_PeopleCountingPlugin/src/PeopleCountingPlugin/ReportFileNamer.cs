/*
 * Names, finds and parses per-camera counter report files, one per reporting period, named
 * Counters_<camera>_<key>.csv. FormatPeriodKey builds the key from the period start,
 * ParsePeriodStart reads it back, and ListMatchingFiles filters the folder by key shape.
 * GetFilePathForTime reuses the first listed file that IsFileOfPeriod accepts, otherwise
 * BuildNewFilePath. The static helpers take the period kind as an argument and use no instance
 * state.
 */
using System;
using PluginContracts;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Gardalor.Analysis.TrackerNS;

namespace PeopleCountingPlugin
{
    public partial class ReportFileNamer
    {
        /// <summary>
        /// Month is taken as a fixed 30 days and Week as 7; an unrecognized value throws
        /// NotImplementedException, as in the other period switches.
        /// </summary>
        public static TimeSpan ToTimeSpan(PeopleCountingReportPeriodDuration periodDuration)
        {
            switch (periodDuration)
            {
                case PeopleCountingReportPeriodDuration.Minute:
                    return TimeSpan.FromMinutes(1.0);

                case PeopleCountingReportPeriodDuration.Hour:
                    return TimeSpan.FromHours(1.0);

                case PeopleCountingReportPeriodDuration.Day:
                    return TimeSpan.FromDays(1.0);

                case PeopleCountingReportPeriodDuration.Week:
                    return TimeSpan.FromDays(7.0);

                case PeopleCountingReportPeriodDuration.Month:
                    return TimeSpan.FromDays(30.0);

                default:
                    throw new System.NotImplementedException("Unrecognized PeriodDuration");
            }
        }

        /// <summary>
        /// ToLocalTime treats an Unspecified kind as UTC. Minute gives ddMMyyyy#HH-mm, so a start
        /// at 09:05 local ends in #09-05, and Hour drops the minutes; Day, Week and Month all give
        /// the bare eight digits, so weekly and monthly files are named after their start day.
        /// </summary>
        public string FormatPeriodKey(DateTime periodStartTime)
        {
            switch (_periodDuration)
            {
                case PeopleCountingReportPeriodDuration.Minute:
                    // '#' and '-' are not date format specifiers, so they are copied unchanged,
                    // giving the shape the Minute regex expects.
                    return string.Format("{0:ddMMyyyy#HH-mm}", periodStartTime.ToLocalTime());
                case PeopleCountingReportPeriodDuration.Hour:
                    return string.Format("{0:ddMMyyyy#HH}", periodStartTime.ToLocalTime());
                case PeopleCountingReportPeriodDuration.Day:
                    return string.Format("{0:ddMMyyyy}", periodStartTime.ToLocalTime());
                case PeopleCountingReportPeriodDuration.Week:
                    return string.Format("{0:ddMMyyyy}", periodStartTime.ToLocalTime());
                case PeopleCountingReportPeriodDuration.Month:
                    return string.Format("{0:ddMMyyyy}", periodStartTime.ToLocalTime());
                default:
                    throw new System.NotImplementedException("Unrecognized PeriodDuration");
            }
        }

        /// <summary>
        /// Compares calendar fields as given, with no time-zone conversion; finer periods also
        /// compare every coarser field.
        /// </summary>
        public static bool IsNewPeriod(DateTime lastTimeSavedFile, DateTime periodStartTime, PeopleCountingReportPeriodDuration periodDuration)
        {
            switch (periodDuration)
            {
                case PeopleCountingReportPeriodDuration.Minute:
                    return lastTimeSavedFile.Minute != periodStartTime.Minute
                           || lastTimeSavedFile.Hour != periodStartTime.Hour
                           || lastTimeSavedFile.Day != periodStartTime.Day
                           || lastTimeSavedFile.Month != periodStartTime.Month
                           || lastTimeSavedFile.Year != periodStartTime.Year;
                case PeopleCountingReportPeriodDuration.Hour:
                    return lastTimeSavedFile.Hour != periodStartTime.Hour
                           || lastTimeSavedFile.Day != periodStartTime.Day
                           || lastTimeSavedFile.Month != periodStartTime.Month
                           || lastTimeSavedFile.Year != periodStartTime.Year;
                case PeopleCountingReportPeriodDuration.Day:
                    return lastTimeSavedFile.Day != periodStartTime.Day
                           || lastTimeSavedFile.Month != periodStartTime.Month
                           || lastTimeSavedFile.Year != periodStartTime.Year;
                // Compares ISO week numbers plus the calendar Year, so two days of one ISO week
                // that straddle the new year still count as different periods.
                case PeopleCountingReportPeriodDuration.Week:
                    return ReportFileNamer.GetIsoWeekNumber(lastTimeSavedFile) != ReportFileNamer.GetIsoWeekNumber(periodStartTime)
                           || lastTimeSavedFile.Year != periodStartTime.Year;
                case PeopleCountingReportPeriodDuration.Month:
                    return lastTimeSavedFile.Month != periodStartTime.Month
                           || lastTimeSavedFile.Year != periodStartTime.Year;
                default:
                    throw new System.NotImplementedException("Unrecognized PeriodDuration");
            }
        }

        /// <summary>
        /// Moves the date to the Thursday of its Monday-based week, with Sunday (0) treated as 7,
        /// then asks the current culture's calendar for that Thursday's week under
        /// FirstFourDayWeek: a Sunday moves 4 - 7 = -3 days and a Monday 4 - 1 = 3 days.
        /// </summary>
        public static int GetIsoWeekNumber(DateTime date)
        {
            var day = (int)System.Globalization.CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(date);
            return System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date.AddDays(4 - (day == 0 ? 7 : day)), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Files are checked in the order Directory.GetFiles returns them, which the framework does
        /// not guarantee.
        /// </summary>
        public string GetFilePathForTime(DateTime lastTimeSavedFile)
        {
            var filePaths = ListMatchingFiles(_reportsFolderPath);
            foreach (var filePath in filePaths)
            {
                if (this.IsFileOfPeriod(filePath, lastTimeSavedFile))
                {
                    PluginLogger.GetLogger()?.VeK570Na9GU(
                        $"lastTimeSavedFile:{lastTimeSavedFile} Found an existing file named {filePath}");

                    // GetFiles already returns paths that include the folder, so filePath is used as is.
                    return filePath;
                }
            }
            // No existing file fits, so a new path is built for the same time; nothing is created
            // on disk here.
            return this.BuildNewFilePath(lastTimeSavedFile);
        }

        /// <summary>
        /// Only builds the path; underscores in the camera name are later rejoined by
        /// ExtractCameraName.
        /// </summary>
        public string BuildNewFilePath(DateTime periodStartTime)
        {
            var fileNameTime = this.FormatPeriodKey(periodStartTime);
            var fileName = $"Counters_{_cameraName}_{fileNameTime}.csv";
            var filePath = Path.Combine(_reportsFolderPath, fileName);
            PluginLogger.GetLogger()?.VeK570Na9GU($"periodStartTime:{periodStartTime} Create a new file:{filePath}");
            return filePath;
        }

        /// <summary>
        /// Reverses BuildNewFilePath, returning null for fewer than three '_' parts, a prefix other
        /// than Counters, another camera, a last part not split by '.' into exactly key and
        /// extension, or a key under eight characters. The extension text is not checked.
        /// </summary>
        public DateTime? ParsePeriodStart(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // "Counters_Cam_A_key.csv" gives four parts: the prefix, two camera pieces and the key
            // with its extension.
            var ss = fileName.Split('_');
            if (ss.Length < 3)
            {
                return null;
            }

            if (ss[0] != "Counters")
            {
                return null;
            }

            if (this.ExtractCameraName(ss) != _cameraName)
            {
                return null;
            }

            var ss2 = ss[ss.Length - 1].Split('.');
            if (ss2.Length != 2)
            {
                return null;
            }

            var numStr = ss2[0];
            if (numStr.Length < 8)
            {
                return null;
            }

            var hours = 0;
            var minutes = 0;
            // Key positions 0-1 are the day, 2-3 the month and 4-7 the year; a non-digit yields
            // -1, and an out-of-range value makes the DateTime constructor throw instead of
            // returning null.
            var days = 10 * (int)char.GetNumericValue(numStr[0]) + (int)char.GetNumericValue(numStr[1]);
            var months = 10 * (int)char.GetNumericValue(numStr[2]) + (int)char.GetNumericValue(numStr[3]);
            var years =
                1000 * (int)char.GetNumericValue(numStr[4]) +
                100 * (int)char.GetNumericValue(numStr[5]) +
                10 * (int)char.GetNumericValue(numStr[6]) +
                (int)char.GetNumericValue(numStr[7]);
            // Minute needs exactly 14 characters and Hour exactly 11, skipping '#' at position 8
            // and '-' at 11; Day, Week and Month keep hour and minute at zero and ignore
            // characters after the eighth.
            switch (_periodDuration)
            {
                case PeopleCountingReportPeriodDuration.Minute:
                    if (numStr.Length != 14)
                    {
                        return null;
                    }
                    hours =
                        10 * (int)char.GetNumericValue(numStr[9]) +
                        (int)char.GetNumericValue(numStr[10]);
                    minutes =
                        10 * (int)char.GetNumericValue(numStr[12]) +
                        (int)char.GetNumericValue(numStr[13]);
                    break;

                case PeopleCountingReportPeriodDuration.Hour:
                    if (numStr.Length != 11)
                    {
                        return null;
                    }
                    hours =
                        10 * (int)char.GetNumericValue(numStr[9]) +
                        (int)char.GetNumericValue(numStr[10]);
                    break;
            }

            return new DateTime(years, months, days, hours, minutes, 0, DateTimeKind.Local);
        }

        /// <summary>
        /// Rejoins the parts between the prefix and the last one with '_': ["Counters", "Cam", "A",
        /// "key.csv"] gives "Cam_A".
        /// </summary>
        private string ExtractCameraName(string[] fileNameParts)
        {
            if (fileNameParts.Length < 3)
            {
                return "";
            }

            var cameraName = "";
            for (var i = 1; i < fileNameParts.Length - 1; i++)
            {
                cameraName += fileNameParts[i];
                if (i != fileNameParts.Length - 2)
                {
                    cameraName += "_";
                }
            }
            return cameraName;
        }

        /// <summary>
        /// Takes the folder as an argument but the period kind from the instance; a missing folder
        /// gives an empty list.
        /// </summary>
        public List<string> ListMatchingFiles(string reportsFolderPath)
        {
            var files = new List<string>();
            if (!System.IO.Directory.Exists(reportsFolderPath))
            {
                return files;
            }

            files = Directory.GetFiles(reportsFolderPath, "*.csv").ToList();

            Regex regexPatter;

            // The unanchored regex runs on the full path and checks only the key shape before
            // .csv, not prefix or camera; the eight-digit patterns miss Minute and Hour files,
            // which end in two digits.
            switch (_periodDuration)
            {
                case PeopleCountingReportPeriodDuration.Minute:
                    regexPatter = new Regex("\\d{8}#\\d\\d-\\d\\d\\.csv");
                    break;

                case PeopleCountingReportPeriodDuration.Hour:
                    regexPatter = new Regex("\\d{8}#\\d\\d\\.csv");
                    break;

                case PeopleCountingReportPeriodDuration.Day:
                    regexPatter = new Regex("\\d{8}\\.csv");
                    break;

                case PeopleCountingReportPeriodDuration.Week:
                    regexPatter = new Regex("\\d{8}\\.csv");
                    break;

                case PeopleCountingReportPeriodDuration.Month:
                    regexPatter = new Regex("\\d{8}\\.csv");
                    break;

                default:
                    throw new System.NotImplementedException("Unrecognized PeriodDuration");
            }

            var resultFiles = new List<string>();
            foreach (var file in files)
            {
                if (regexPatter.IsMatch(file))
                {
                    resultFiles.Add(file);
                }
            }
            return resultFiles;
        }

        /// <summary>
        /// Creates the reports folder if missing, so a path that cannot be created makes the
        /// constructor throw.
        /// </summary>
        public ReportFileNamer(PeopleCountingReportPeriodDuration periodDuration, string cameraName, string reportsFolderPath)
        {
            _periodDuration = periodDuration;
            this._cameraName = cameraName;
            this._reportsFolderPath = reportsFolderPath;
            if (!Directory.Exists(reportsFolderPath))
            {
                Directory.CreateDirectory(reportsFolderPath);
            }
        }

        /// <summary>
        /// Drives the key format, file pattern and parsing rules, so those three switches must
        /// change together.
        /// </summary>
        private readonly PeopleCountingReportPeriodDuration _periodDuration;
        private readonly string _cameraName;
        private readonly string _reportsFolderPath;
    }
}
