/*
 * Renders a people-counting report chart into a bitmap and provides a deserializer that adds a
 * binder for the alert and direction types. Render takes a LocationReportData and the report
 * settings. It uses the data's PeopleCountRecord list when it has one, and otherwise converts its
 * PeopleCountInterval list through ChartHelpers.ToSamples. It first stores a per-bar width and a
 * vertical scale in instance fields, then draws the legend, the axis grid and the paired
 * entered/exited bars, all of which read those fields. The plot area has 50-pixel side margins, a
 * 70-pixel top margin and a baseline 45 pixels above the bottom edge.
 */
using System;
using DeserializerBase = Gardalor.Common.BinderDeserializerAttribute;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Gardalor.Analysis.TrackerNS;
using Localization;
using Gardalor.ScheduledReports;
using CommonTools.ScheduledReports;
using PeopleCounting.Common;

namespace PeopleCountingPlugin
{
    /// <summary>
    /// Resolves type names by substring: a name containing "AlertType" maps to AlertType, otherwise
    /// one containing "Direction" maps to Direction, and any other name yields null.
    /// </summary>
    class AlertDirectionTypeBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName.Contains("AlertType")) return typeof(AlertType);
            if (typeName.Contains("Direction")) return typeof(Direction);
            return null;
        }
    }

    public class BinderAwareDeserializer : DeserializerBase
    {
        /// <summary>
        /// Builds a composite binder with the alert/direction binder first and the caller's binder
        /// second, when one is given, and deserializes the bytes through it.
        /// </summary>
        public override object Deserialize(byte[] serializableData, SerializationBinder binder = null)
        {
            List<SerializationBinder> binders = new List<SerializationBinder>();
            binders.Add(new AlertDirectionTypeBinder());
            if (binder != null)
            {
                binders.Add(binder);
            }
            SerializationBinder binderCompose = new ReportFormatting.CompositeSerializationBinder(binders);
            return ReportFormatting.BinaryFormatHelper.Deserialize(serializableData, binderCompose);
        }
    }

    /// <summary>
    /// A plain mutable holder for one chart sample: a start and end time, entered and exited
    /// counts, and an occupancy value, exposed through get and set methods.
    /// </summary>
    internal sealed class PeopleCountRecord
    {
        private DateTime _startTime;

        [System.Runtime.CompilerServices.SpecialName]
        public DateTime GetStartTime()
        {
            return _startTime;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetStartTime(DateTime value)
        {
            _startTime = value;
        }

        private DateTime _endTime;

        [System.Runtime.CompilerServices.SpecialName]
        public DateTime GetEndTime()
        {
            return _endTime;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetEndTime(DateTime value)
        {
            _endTime = value;
        }

        private long _enteredCount;

        [System.Runtime.CompilerServices.SpecialName]
        public long GetEnteredCount()
        {
            return _enteredCount;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetEnteredCount(long value)
        {
            _enteredCount = value;
        }

        private long _exitedCount;

        [System.Runtime.CompilerServices.SpecialName]
        public long GetExitedCount()
        {
            return _exitedCount;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetExitedCount(long value)
        {
            _exitedCount = value;
        }

        private long _occupancy;

        [System.Runtime.CompilerServices.SpecialName]
        public long GetOccupancy()
        {
            return _occupancy;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetOccupancy(long value)
        {
            _occupancy = value;
        }

        // Instance constructor
        public PeopleCountRecord(DateTime startTime, DateTime endTime, long enteredCount, long exitedCount, long occupancy)
        {
            SetStartTime(startTime);
            SetEndTime(endTime);
            SetEnteredCount(enteredCount);
            SetExitedCount(exitedCount);
            SetOccupancy(occupancy);
        }

        /// <summary>
        /// Carries start, end and both counts over to the interval; occupancy is dropped.
        /// </summary>
        public static explicit operator PeopleCountInterval(PeopleCountRecord record)
        {
            return new PeopleCountInterval(record.GetStartTime(), record.GetEndTime(), record.GetEnteredCount(), record.GetExitedCount());
        }

        // Default instance constructor
        public PeopleCountRecord()
        {
        }
    }

    /// <summary>
    /// Bar width and scale are kept per instance because Render sets them before the private draw
    /// methods read them.
    /// </summary>
    internal sealed class ChartImageBuilder
    {
        private static Color _enteredColor;
        private static Color _exitedColor;
        private static Font _font;
        private static Pen _axisPen;
        /// <summary>
        /// Shared by all instances: the first constructor call builds the colors, pen and font and
        /// sets this flag, so later instances reuse them.
        /// </summary>
        static bool _initialized;
        private float _barWidth = 1f;
        private double _scale = 1;

        public ChartImageBuilder()
        {
            if (_initialized) return;
            InitializeResources();
            _initialized = true;
        }

        /// <summary>
        /// Expects chartData to be a LocationReportData and reportSettings to be a
        /// PeopleCountingScheduledReportSettings; the casts throw otherwise.
        /// </summary>
        public Bitmap Render(IScheduledReportSettings reportSettings, object chartData, Size size)
        {
            LocationReportData reportData = (LocationReportData)chartData;
            PeopleCounting.Common.PeopleCountingScheduledReportSettings settings = (PeopleCounting.Common.PeopleCountingScheduledReportSettings)reportSettings;

            Bitmap bitmap = new Bitmap(size.Width, size.Height);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                var whiteBrush = new SolidBrush(Color.White);
                var imageRectangle = new Rectangle(0, 0, size.Width, size.Height);
                graphics.FillRectangle(whiteBrush, imageRectangle);

                var localTimeData = reportData.GetRecords();

                var intervals = new List<PeopleCountInterval>(reportData.GetIntervals());

                // Records take precedence, and the bar count comes from the intervals only when
                // there are no records; the same choice decides which draw method runs below.
                int dataCount = localTimeData.Count > 0 ? localTimeData.Count : intervals.Count;

                // Spreads the bars over the plot width minus the two 50-pixel margins; an
                // 800-pixel image with 24 bars gives 700 / 24 ≈ 29.17 pixels per bar.
                _barWidth = (size.Width - 100) / (float)dataCount;

                // The height for bars is the image height less the 70-pixel top and 45-pixel
                // bottom margins; a 400-pixel image with a largest count of 115 gives 285 / 115 ≈
                // 2.48 pixels per person.
                _scale = ChartHelpers.ComputeScale(reportData, size.Height - 70 - 45);


                // The legend and grid are drawn before the bars, so the bars paint over the grid
                // lines.
                DrawLegend(graphics);

                DrawAxis(bitmap.Size, reportData, graphics);

                if (localTimeData.Count > 0)
                    DrawRecords(bitmap.Size, localTimeData, settings, graphics);
                else
                    DrawIntervals(bitmap.Size, intervals, settings, graphics);

            }
            return bitmap;
        }

        /// <summary>
        /// Colors come from ARGB hex strings read by ParseColor; the font is 13-point Open Sans.
        /// </summary>
        private static void InitializeResources()
        {
            _enteredColor = ParseColor("#FF0094D1");
            _exitedColor = ParseColor("#FFE84D30");
            _axisPen = new Pen(ParseColor("#FF364050"));
            _font = new Font("Open Sans", 13, GraphicsUnit.Point);
        }

        /// <summary>
        /// Collects every two-digit hex pair in the string, case-insensitively, and skips other
        /// characters such as the leading '#'. Three pairs give an opaque RGB color. Four pairs
        /// give alpha, red, green and blue, so "#11223344" is alpha 0x11, red 0x22, green 0x33,
        /// blue 0x44. Any other count gives black.
        /// </summary>
        private static Color ParseColor(string hexColor)
        {
            var components = new List<int>();

            Regex hexPairRegex = new Regex("[0-9A-F]{2}", RegexOptions.IgnoreCase);

            foreach (Match match in hexPairRegex.Matches(hexColor))
            {
                var hex = int.Parse(match.Groups[0].Value, System.Globalization.NumberStyles.HexNumber);
                components.Add(hex);
            }

            switch (components.Count)
            {
                case 3:
                    return Color.FromArgb(components[0], components[1], components[2]);
                case 4:
                    return Color.FromArgb(components[0], components[1], components[2], components[3]);
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Draws two swatch-and-label rows at the top left, entered first and exited 18 pixels
        /// below; a null label is drawn as empty text.
        /// </summary>
        private static void DrawLegend(Graphics graphics)
        {
            var outgoingBrush = new SolidBrush(_enteredColor);
            var incomingBrush = new SolidBrush(_exitedColor);

            int yPos = 10;

            graphics.FillRectangle(outgoingBrush, new Rectangle(5, yPos + 5, 20, 10));
            graphics.DrawString(ReportLabels.GetEnteredLabel() ?? "", _font, Brushes.Black, 30, yPos);

            yPos += 18;

            graphics.FillRectangle(incomingBrush, new Rectangle(5, yPos + 5, 20, 10));
            graphics.DrawString(ReportLabels.GetExitedLabel() ?? "", _font, Brushes.Black, 30, yPos);
        }

        /// <summary>
        /// Records are drawn with a gap between adjacent slots.
        /// </summary>
        private void DrawRecords(Size imageSize, IReadOnlyList<PeopleCountRecord> records,
            PeopleCounting.Common.PeopleCountingScheduledReportSettings settings, Graphics graphics)
        {
            DrawBars(imageSize, records, settings, graphics, true);
        }

        /// <summary>
        /// Intervals are drawn as samples stamped with each interval's end time, with no gaps.
        /// </summary>
        private void DrawIntervals(Size imageSize, List<PeopleCountInterval> intervals,
            PeopleCounting.Common.PeopleCountingScheduledReportSettings settings, Graphics graphics)
        {
            var localTime = ChartHelpers.ToSamples(intervals);

            DrawBars(imageSize, localTime, settings, graphics, false);
        }

        private void DrawBars(Size imageSize, IReadOnlyList<PeopleCountRecord> records,
            PeopleCounting.Common.PeopleCountingScheduledReportSettings settings, Graphics graphics,
            bool withGaps)
        {
            int imgW = imageSize.Width;
            int imgH = imageSize.Height;
            // The gap is a quarter of a bar slot and at least one pixel; with 29.17-pixel slots it
            // is 7, and each half-bar is 14 - 3 = 11 pixels wide.
            int gap = Math.Max((int) (_barWidth*0.25), 1);

            int barGap = withGaps ? gap : 0;

            var outgoingBrush = new SolidBrush(_enteredColor);
            var incomingBrush = new SolidBrush(_exitedColor);

            var aggregatePeriodTimeFormat = ChartHelpers.GetPrimaryDateFormat(settings);
            var aggregatePeriodTimeSubFormat = ChartHelpers.GetSecondaryDateFormat(settings);

            string previousSubTime = "";

            // Label spacing is judged from the width of the first record's end time in the primary
            // format, so the record list must not be empty here.
            var textToSize = records[0].GetEndTime().ToLocalTime().ToString(aggregatePeriodTimeFormat);
            var textToSize2 = graphics.MeasureString(textToSize, _font);
            var maxTextsOnLine = (int)((imgW - 100) / textToSize2.Width);
            // With 700 pixels of plot and 40-pixel labels, 17 labels fit, so 24 records give a
            // step of 24 / 17 + 1 = 2 and every second slot is labelled.
            int labelStep = records.Count / maxTextsOnLine + 1;

            // Runs one slot past the last record; that extra slot draws zero-height bars plus the
            // closing tick and a label with the last record's end time.
            for (int i = 0; i <= records.Count; i++)
            {
                int inCount;
                int outCount;

                if (i < records.Count)
                {
                    inCount = (int) records[i].GetEnteredCount();
                    outCount = (int) records[i].GetExitedCount();
                }
                else
                {
                    inCount = 0;
                    outCount = 0;
                }

                // The left edge of slot i is rounded up and shifted by the 50-pixel margin; with
                // 29.17-pixel slots, slot 3 starts at ceil(87.5) + 50 = 138.
                var offsetTotal = (int) Math.Ceiling(i*_barWidth) + 50;


                var inBarLeft = offsetTotal + barGap/2;
                var inBarWidth = (int) (_barWidth/2f) - barGap/2;
                // Top and height are arranged so the bar's bottom always lands on the baseline 45
                // pixels above the image bottom, whatever the count; counts are truncated to int
                // first.
                var inBar = new Rectangle(inBarLeft, imgH - 45 - (int) (inCount*_scale) + 1,
                    inBarWidth, (int) (inCount*_scale) - 1);

                // The exited bar starts where the entered bar ends, so each slot shows entered on
                // the left and exited on the right.
                var outBarLeft = inBar.Right;
                var outBarWidth = (int) (_barWidth/2f) - barGap/2;
                var outBar = new Rectangle(outBarLeft, imgH - 45 - (int) (outCount*_scale) + 1,
                    outBarWidth, (int) (outCount*_scale) - 1);

                graphics.FillRectangle(outgoingBrush, inBar);
                graphics.FillRectangle(incomingBrush, outBar);

                // Every slot gets a 2-pixel tick below the baseline; labelled slots also get a
                // 5-pixel tick.
                graphics.DrawLine(_axisPen, offsetTotal, inBar.Bottom, offsetTotal, inBar.Bottom + 2);

                if (i % labelStep == 0)
                {
                    graphics.DrawLine(_axisPen, offsetTotal, inBar.Bottom, offsetTotal, inBar.Bottom + 5);

                    // The extra final slot has no record of its own, so it takes the end time of
                    // the last record; other slots use their own start time.
                    var text = (i >= records.Count)
                        ? records[i - 1].GetEndTime().ToLocalTime().ToString(aggregatePeriodTimeFormat)
                        : records[i].GetStartTime().ToLocalTime().ToString(aggregatePeriodTimeFormat);

                    var textSz = graphics.MeasureString(text, _font);

                    // Labels are centered on the slot's left edge, 7 pixels below the baseline.
                    graphics.DrawString(text, _font, Brushes.Black, offsetTotal - textSz.Width/2, inBar.Bottom + 7);
                    // An empty secondary format means there is no second label row; for hourly
                    // charts this row holds the date.
                    if (aggregatePeriodTimeSubFormat != "")
                    {
                        var subText = (i >= records.Count) ? records[i - 1].GetEndTime().ToLocalTime().ToString(aggregatePeriodTimeSubFormat) 
                            : records[i].GetStartTime().ToLocalTime().ToString(aggregatePeriodTimeSubFormat);

                        // The date row is written only when it differs from the last one drawn, so
                        // an hourly chart shows each day once, under its first labelled hour.
                        if (subText != previousSubTime)
                        {
                            graphics.DrawString(subText, _font, Brushes.Black, offsetTotal - textSz.Width / 2, inBar.Bottom + 21);
                            previousSubTime = subText;
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Reads the maximum from the same source ComputeScale uses, so the grid lines line up with
        /// the bar heights.
        /// </summary>
        private void DrawAxis(Size imageSize, LocationReportData reportData, Graphics graphics)
        {

            var maxVal = (reportData.GetRecords().Count > 0) 
                ? ChartHelpers.MaxSampleCount(reportData) 
                : ChartHelpers.MaxRecordCount(reportData);

            int step;

            // Picks a grid step from the maximum; for example, 115 falls under 300 and gets a step
            // of 50, giving lines at 0, 50 and 100.
            if (maxVal < 10)step = 1;
            else if (maxVal < 50) step = 5;
            else if (maxVal < 100) step = 10;
            else if (maxVal < 300) step = 50;
            else if (maxVal < 1000) step = 100;
            else if (maxVal < 10000) step = 1000;
            else step = 5000;

            int value = 0;
            int lineY = 0;

            // The do-while draws the zero line even when the maximum is 0, and lineY ends at the
            // highest line drawn.
            do
            {
                lineY = imageSize.Height - (int)(value*_scale) - 45;
                graphics.DrawLine(_axisPen, 50, lineY, imageSize.Width - 50, lineY);
                graphics.DrawString(value.ToString(), _font, Brushes.Black, 5, lineY - 5);

                value += step;
            } while (value <= maxVal);

            var textoffset = imageSize.Height - (int)(maxVal*_scale) - 45;

            // The exact maximum is labelled only when it sits more than 15 pixels above the top
            // grid line; with the 400-pixel example, 115 sits about 38 pixels above the 100 line
            // and gets its label.
            if ((lineY - textoffset) > 15)
                graphics.DrawString(maxVal.ToString(), _font, Brushes.Black, 5, textoffset - 5);

            // The frame spans x from 50 to width - 50 and y from 70 to the baseline at height -
            // 45.
            graphics.DrawRectangle(_axisPen, 50, 70, imageSize.Width - 100, imageSize.Height - 45 - 70);
        }
    }



    /// <summary>
    /// Shared calculations for the chart: scale, maxima, label formats and the conversion from
    /// intervals to samples.
    /// </summary>
    internal static class ChartHelpers
    {
        public static double ComputeScale(LocationReportData reportData, int availableHeight)
        {
            // Scale records for drawing
            var maxValInRecord = reportData.GetRecords().Count > 0 ? MaxSampleCount(reportData) : MaxRecordCount(reportData);

            // A zero maximum gives a scale of 0, so every bar flattens to the baseline instead of
            // causing a division by zero.
            return maxValInRecord == 0 ? 0 : availableHeight / (double)maxValInRecord;
        }

        /// <summary>
        /// The largest entered or exited count over the records; it starts from 0, so empty data
        /// gives 0, and values are cast from long to int.
        /// </summary>
        public static int MaxSampleCount(LocationReportData reportData)
        {
            int max = 0;
            foreach (var item in reportData.GetRecords())
            {
                if (item.GetEnteredCount() > max) max = (int)item.GetEnteredCount();
                if (item.GetExitedCount() > max) max = (int)item.GetExitedCount();
            }
            return max;
        }

        public static string GetPrimaryDateFormat(PeopleCounting.Common.PeopleCountingScheduledReportSettings settings)
        {
            switch (settings.AgregatePeriodType)
            {
                case PeriodType.Minute:
                    return "HH:mm";
                case PeriodType.Hour:
                    // For en-US a backslash precedes the suffix, which makes its first character a
                    // literal in a .NET custom format string; other cultures append the suffix
                    // unescaped.
                    return (LocalizationContext.GetInstance().GetCulture().Name == "en-US")
                        ? "H\\" + (DateFormatLabels.GetHourSuffix())
                        : "H" + (DateFormatLabels.GetHourSuffix());
                default:
                    return "d MMM";
            }
        }

        /// <summary>
        /// Only hourly charts get a second label row, showing day and month.
        /// </summary>
        public static string GetSecondaryDateFormat(PeopleCounting.Common.PeopleCountingScheduledReportSettings settings)
        {
            switch (settings.AgregatePeriodType)
            {
                case PeriodType.Minute:
                    return "";
                case PeriodType.Hour:
                    return "d MMM";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Works like MaxSampleCount, but over the intervals' in and out counts.
        /// </summary>
        public static int MaxRecordCount(LocationReportData reportData)
        {
            int max = 0;
            foreach (var item in reportData.GetIntervals())
            {
                if (item.GetInCount() > max) max = (int) item.GetInCount();
                if (item.GetOutCount() > max) max = (int) item.GetOutCount();
            }
            return max;
        }

        public static List<PeopleCountRecord> ToSamples(List<PeopleCountInterval> intervals)
        {
            var result = new List<PeopleCountRecord>();
            foreach (var item in intervals)
            {
                // Start and end both take the interval's end and occupancy is 0, so interval bars
                // are labelled with end times.
                var record = new PeopleCountRecord(item.GetEnd(), item.GetEnd(), item.GetInCount(), item.GetOutCount(), 0);
                result.Add(record);
            }
            return result;
        }
    }

}
