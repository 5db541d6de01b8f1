/*
 * Renders one channel's query criteria as white text on a black bitmap for a report layer.
 * UpdateImage builds the text through BuildDescription and sizes the bitmap from the longest line
 * and the line count. It then draws the text and clears isDirty, and GetBounds reports the size
 * measured by that last update. SetCriteria swaps in new criteria and marks the layer dirty so the
 * text can be redrawn.
 */
using System;
using System.Drawing;
using CommonTools;
using PluginContracts;
using HeatMapCaching;
using PluginTools;
using LocalizedTexts;

namespace HeatMapCaching
{
    public class ChannelInfoImage : ReportLayer
    {
        readonly Gardalor.Common.ISystemConfiguration device;
        QueryCriteria criteria;
        Size imageSize;

        public ChannelInfoImage(Gardalor.Common.ISystemConfiguration device,
            ReportLayer next, QueryCriteria criteria)
        {            
            nextLayer = next;
            this.device = device;
            this.criteria = criteria;
        }

        public void SetCriteria(QueryCriteria value)
        {
            // Null and the instance already held are both ignored, so only a different criteria
            // object sets isDirty; changes made in place to the current object do not.
            if (null != value
                && !ReferenceEquals(value, criteria))
            {
                criteria = value;
                isDirty = true;
            }
        }

        /// <summary>
        /// The rectangle is 0 by 0 until UpdateImage has run once, because imageSize starts as the
        /// default Size.
        /// </summary>
        protected override Rectangle GetBounds()
        {
            return new Rectangle(0, 0, imageSize.Width, imageSize.Height);
        }

        protected override void UpdateImage()
        {
            var text = BuildDescription();

            var lines = text.Split('\n');
            // BuildDescription ends every line with AppendLine, so the split leaves one trailing
            // empty element that is not counted. Four text lines give five elements and a height
            // of 4 * 14 = 56 pixels.
            var lineCount = lines.Length - 1;
            var maxLength = GetMaxLineLength(lines);

            // The width allows about 7 pixels per character plus 8 of margin, so a 30-character
            // longest line gives 218 pixels.
            imageSize = new Size(maxLength * 7 + 8, lineCount * 14);

            var i = new Bitmap(imageSize.Width, imageSize.Height);

            using (var graphics = Graphics.FromImage(i))
            {
                graphics.Clear(Color.Black);
                graphics.DrawString(text,
                    new Font("Lucida Console", 12f, GraphicsUnit.Pixel), Brushes.White, 0, 4);
            }
            Image = i;
            isDirty = false;
        }

        int GetMaxLineLength(string[] lines)
        {
            int m = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > m)
                {
                    m = lines[i].Length;
                }
            } // for

            return m;
        }

        string BuildDescription()
        {
            var channel = device.FindChannel(criteria.ChannelId);

            var culture = Localization.LocalizationStore.GetInstance().n79oDz7UQxd();

            var m = new System.Text.StringBuilder();

            m.Append(channel.Name);
            m.AppendLine();
            m.Append(LocalizedStrings.ReportStrings.TDnv4oogRgZ());
            m.Append(" ");
            m.Append(criteria.StartTime.ToLocalTime());
            m.AppendLine();
            m.Append(LocalizedStrings.ReportStrings.sj8v4HE6IO3());
            m.Append(" ");
            m.Append(criteria.EndTime.ToLocalTime());
            m.AppendLine();
            m.Append(LocalizedStrings.ReportStrings.g7Hv4u7rVue());
            m.Append(criteria.StartHour);
            m.Append(" - ");
            m.Append(criteria.EndHour);
            m.AppendLine();
            if (null != criteria.WeekDays)
            {
                m.Append(LocalizedStrings.ReportStrings.OvTv4YSh51Q() + ": ");
                foreach (var i in criteria.WeekDays)
                {
                    // Each entry is cast to int and used as an index into the current culture's
                    // abbreviated day names, so entries must lie from 0 to 6.
                    m.Append(culture.DateTimeFormat.AbbreviatedDayNames[(int)i]);
                    m.Append(" ");
                }
                m.AppendLine();
            }

            return m.ToString();
        }
    }
}
