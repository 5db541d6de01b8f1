/*
 * Renders each batch of face events as an HTML fragment: a summary with the channel name and face
 * counts, then a table of events grouped by local date. BuildHtmlReport first filters batch.Events
 * in place, so the caller's lists are shortened when only recognized faces are requested.
 * AppendHeader then writes the summary and the column headers, and AppendRows writes the rows and
 * closes the table. Group matching ignores all spaces on both sides. A fixed report-type GUID adds
 * emotion and confidence columns to the headers and to the rows.
 */
using Gardalor.ScheduledReports;
using ArchiveQueries;
using ArchiveSearch;
using FaceRecognition.Common;
using FaceRecognition.Events;
using FaceRecognition.Settings;
using Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;

namespace FaceStorage
{
    internal class HtmlReportBuilder
    {
        public List<string> BuildHtmlReports(IScheduledReportSettings settings, List<FaceEventBatch> batches, Gardalor.Common.IArchiveService reader, Guid reportTypeId)
        {
            // Returns one string per batch, in the batches' order; each call may remove events
            // from its batch.
            return batches.Select(scheduledReportData => BuildHtmlReport(scheduledReportData, settings, scheduledReportData.ChannelId, reader, reportTypeId)).ToList();
        }

        private static string BuildHtmlReport(FaceEventBatch batch, IScheduledReportSettings settings, Guid channelId, Gardalor.Common.IArchiveService reader, Guid reportTypeId)
        {
            FaceRecognitionScheduledReportSettings faceSettings = (FaceRecognitionScheduledReportSettings)settings;
            int unrecognizedCount = 0;
            int recognizedCount = 0;
            // Spaces are stripped from the selected names to match SplitGroups; a null name stays
            // null and never matches.
            List<string> groupNames = faceSettings.Groups.Select(group => group.Name?.Replace(" ", "")).ToList();
            // Walking backwards keeps RemoveAt from shifting events that are not yet visited.
            for (int index = batch.Events.Count - 1; index >= 0; index--)
            {
                FaceDetectedNotifyEvent faceEvent = batch.Events[index];
                // Unidentified faces are counted even when they are removed. Example: one
                // unidentified face, one in selected group A and one in B, with
                // ShowOnlyRecognizedFaces and selection [A], gives 1 recognized, 1 unrecognized
                // and one remaining event.
                if (faceEvent.IsIdentified == false)
                {
                    unrecognizedCount++;
                    if (faceSettings.ShowOnlyRecognizedFaces)
                    {
                        batch.Events.RemoveAt(index);
                    }

                    continue;
                }

                if (faceSettings.ShowOnlyRecognizedFaces)
                {
                    if (IsInSelectedGroups(faceEvent, groupNames))
                    {
                        recognizedCount++;
                    }
                    else
                    {
                        batch.Events.RemoveAt(index);
                        continue;
                    }
                }
                else
                {
                    recognizedCount++;
                }
            }

            StringBuilder html = new StringBuilder(200 * batch.Events.Count);
            // Channels are fetched with a null argument and matched by Id; if none matches, Find
            // returns null and reading Name throws NullReferenceException.
            string channelName = reader.GetChannelInfos(null).Find(channel => channel.Id == channelId).Name;
            // The header must come first because it opens the table that AppendRows fills and
            // closes.
            AppendHeader(html, faceSettings, recognizedCount, unrecognizedCount, channelName, reportTypeId);
            AppendRows(batch, html, faceSettings, reportTypeId);
            return html.ToString();
        }

        private static List<string> SplitGroups(FaceDetectedNotifyEvent faceEvent)
        {
            List<string> groups = new List<string>();
            string groupsText = faceEvent.Groups;
            if (groupsText.Length > 0)
            {
                foreach (string group in groupsText.Split(','))
                {
                    // All spaces are removed, not just the outer ones, so "Night Shift" matches
                    // "NightShift". This throws if Groups is null.
                    groups.Add(group.Replace(" ", ""));
                }
            }

            return groups;
        }

        private static bool IsInSelectedGroups(FaceDetectedNotifyEvent faceEvent, List<string> selectedGroups)
        {
            // An empty selection accepts all events; otherwise at least one space-stripped name
            // must match case-sensitively.
            if (selectedGroups.Count > 0)
            {
                List<string> eventGroups = SplitGroups(faceEvent);
                if (eventGroups.Count > 0 && eventGroups.Intersect(selectedGroups).ToList().Count > 0)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Покрывается тестами.")]
        private static void AppendHeader(StringBuilder html, FaceRecognitionScheduledReportSettings settings, int recognizedCount, int unrecognizedCount, string channelName, Guid reportTypeId)
        {
            html.AppendLine("<font face=\"Open Sans\" color=\"black\">");
            html.AppendLine("<br><b>" + WebUtility.HtmlEncode(channelName) + "</b><br>");
            html.Append(Resources.ReportLabels.RecognizedFaces() + " ");
            // Group names are listed only when filtering is on and a selection exists; one group
            // takes the singular label, while groups X and Y give the plural label followed by
            // "X", "Y".
            if (settings.ShowOnlyRecognizedFaces && settings.Groups != null && settings.Groups.Count > 0)
            {
                string groupsLabel = settings.Groups.Count == 1 ? Resources.ReportLabels.FromGroup() : Resources.ReportLabels.FromGroups();
                html.Append(groupsLabel + " ");
                for (int index = 0; index < settings.Groups.Count; index++)
                {
                    html.Append("\"" + WebUtility.HtmlEncode(settings.Groups[index].Name) + "\"");
                    if (index < settings.Groups.Count - 1)
                    {
                        html.Append(", ");
                    }
                }
            }

            html.AppendLine($": <b>{recognizedCount}</b>");
            // The "*" here refers to the note written at the end of AppendRows; both appear only
            // when unrecognized faces are kept.
            if (!settings.ShowOnlyRecognizedFaces)
            {
                html.AppendLine($"<br>{Resources.ReportLabels.UnrecognizedFaces()}<sup>*</sup>: <b>{unrecognizedCount}</b>");
            }

            html.AppendLine("<p>" + Resources.ReportLabels.DetailsCaption() + "<p>");
            // The font tag closes before the table, so the table sets its own font family.
            html.Append("</font>");
            html.AppendLine("<table cellspacing=0 style=\"border-collapse: collapse; border: 3px solid " + ReportColors.TableBorderColor() + "; font-family : Open Sans\">");
            // The column order Date, Time, Full name, Groups must match the order of cells built
            // in AppendRows.
            string headerRow = $"<tr bgcolor={ReportColors.HeaderColor()} style=\"color:white\">" + HeaderCellStart + CommonResources.TableLabels.Date() + "</td>" + HeaderCellStart + CommonResources.TableLabels.Time() + "</td>" + HeaderCellStart + FaceResources.FaceTableLabels.FullName() + "</td>" + HeaderCellStart + FaceResources.FaceTableLabels.Groups() + "</td>";
            if (reportTypeId == Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"))
            {
                headerRow += HeaderCellStart + Resources.Emotion() + "</td>" + HeaderCellStart + Resources.EmotionConfidence() + "</td>";
            }

            headerRow += "</tr>";
            html.AppendLine(headerRow);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Покрывается тестами.")]
        private static void AppendRows(FaceEventBatch batch, StringBuilder html, FaceRecognitionScheduledReportSettings settings, Guid reportTypeId)
        {
            // Rows are rendered from the local-time copies that GroupByDate makes, not from
            // batch.Events itself.
            Dictionary<DateTime, List<FaceDetectedNotifyEvent>> eventsByDate = GroupByDate(batch.Events);
            bool isPrimaryRow = true;
            foreach (var day in eventsByDate)
            {
                bool isFirstOfDay = true;
                foreach (var faceEvent in day.Value)
                {
                    // Row shading alternates across the whole table and does not restart on a new
                    // day.
                    string rowColor = isPrimaryRow ? ReportColors.PrimaryRowColor() : ReportColors.AlternateRowColor();
                    string dateColor = ReportColors.PrimaryRowColor();
                    // Only the first row of a day gets the date cell, which spans all that day's
                    // rows. For example, three events on one date give rowspan=3, and the next two
                    // rows start at the time cell.
                    string dateCell = isFirstOfDay ? string.Format("<td bgcolor={0} style=\"padding: 4px 12px; vertical-align:top; border: 2px solid {1}\" rowspan=\"{2}\">{3:d}{4}", dateColor, ReportColors.CellBorderColor(), day.Value.Count, day.Key, "</td>") : string.Empty;
                    // The name order here is first, last, patronymic; the CSV puts the last name
                    // first.
                    string fullName = faceEvent.FirstName + " " + faceEvent.LastName + " " + faceEvent.Patronymic;
                    // Names and groups are HTML-encoded; the time string is not.
                    string row = "<tr>" + dateCell + $"{CellStart} bgcolor={rowColor}>{faceEvent.EventTime.ToLocalTime():T}</td>" + CellStart + " bgcolor=" + rowColor + ">" + WebUtility.HtmlEncode(fullName) + "</td>" + CellStart + " bgcolor=" + rowColor + ">" + WebUtility.HtmlEncode(faceEvent.Groups) + "</td>";
                    if (reportTypeId == Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"))
                    {
                        // Math.Round uses banker's rounding, so 0.876 gives 88 and 0.125 gives 12.
                        row += CellStart + " bgcolor=" + rowColor + ">" + TranslateEmotion((FaceEmotion)faceEvent.Emotion) + "</td>" + $"{CellStart} bgcolor={rowColor}>{Math.Round(faceEvent.EmotionConfidence * 100d)}</td>";
                    }

                    row += "</tr>";
                    html.AppendLine(row);
                    isPrimaryRow = !isPrimaryRow;
                    isFirstOfDay = false;
                }
            }

            html.AppendLine("</table><br>");
            if (!settings.ShowOnlyRecognizedFaces)
            {
                html.AppendLine("<font face=\"Open Sans\" color=\"black\"><sup>*</sup> " + Resources.ReportLabels.UnrecognizedFacesNote() + "<br></font>");
            }
        }

        private static string TranslateEmotion(Enum emotion)
        {
            string description = GetDescription(emotion);
            // The description text is used as the key for the localization lookup.
            return LocalizationStore.Instance().Translate(description);
        }

        private static string GetDescription(Enum value)
        {
            // Reads the DescriptionAttribute from the enum's named field and falls back to the
            // name. A value with no named field, such as an undefined number, makes GetField
            // return null and throws.
            object[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return ((DescriptionAttribute)attributes[0]).Description;
            }

            return value.ToString();
        }

        /// <summary>
        /// Builds a copy of each event with its time converted to local, so the caller's events
        /// keep their own times, and keys the copies by local date.
        /// </summary>
        private static Dictionary<DateTime, List<FaceDetectedNotifyEvent>> GroupByDate(IEnumerable<FaceDetectedNotifyEvent> events)
        {
            Dictionary<DateTime, List<FaceDetectedNotifyEvent>> eventsByDate = new Dictionary<DateTime, List<FaceDetectedNotifyEvent>>();
            foreach (var faceEvent in events)
            {
                DateTime date = faceEvent.EventTime.ToLocalTime().Date;
                // Rect's constructor throws ArgumentException for a negative width or height.
                Rect faceRect = new Rect(faceEvent.FaceLeft, faceEvent.FaceTop, faceEvent.FaceWidth, faceEvent.FaceHeight);
                // Besides the local time, the copy passes 0d and a null byte array in two argument
                // positions instead of values from the source event.
                FaceDetectedNotifyEvent localEvent = new FaceDetectedNotifyEvent(faceEvent.EventTime.ToLocalTime(), faceEvent.FaceId, faceEvent.ExternalId, faceEvent.IsIdentified, faceEvent.LastName, faceEvent.FirstName, faceEvent.Patronymic, faceEvent.Groups, faceEvent.AdditionalInfo, faceRect, faceEvent.BinaryIndex, 0d, faceEvent.Age, (FaceGender)faceEvent.Gender, (byte[])null, (FaceEmotion)faceEvent.Emotion, faceEvent.EmotionConfidence, faceEvent.TrajectoryId, faceEvent.IsFaceCovered, faceEvent.IsRotated);
                // The first event of a date creates its list and later ones are appended, so each
                // list keeps the batch's order.
                if (eventsByDate.ContainsKey(date))
                {
                    eventsByDate[date].Add(localEvent);
                }
                else
                {
                    eventsByDate[date] = new List<FaceDetectedNotifyEvent>
                    {
                        localEvent
                    };
                }
            }

            return eventsByDate;
        }

        /// <summary>
        /// Both cell prefixes are built once at type initialization, so the colors are fixed from
        /// then on; HeaderCellStart is a complete opening tag.
        /// </summary>
        private static readonly string HeaderCellStart = $"<td bgcolor={ReportColors.HeaderColor()} style=\"padding: 4px 12px; border: 2px solid {ReportColors.CellBorderColor()}\">";
        /// <summary>
        /// There is no closing "&gt;", so callers must append the bgcolor attribute and "&gt;"
        /// themselves.
        /// </summary>
        private static readonly string CellStart = $"<td style=\"padding: 4px 12px; border: 2px solid {ReportColors.CellBorderColor()}\"";
    }
}
