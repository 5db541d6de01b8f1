/*
 * Writes semicolon-separated counter rows for one channel into a caller's StringBuilder. The
 * constructor resolves the channel name once through the plugins configuration and picks a
 * CsvColumnSelector for the counting variant; AppendHeader and AppendRows then only append, so the
 * caller controls their order and where the text ends up.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Gardalor.Analysis.TrackerNS;

namespace PeopleCountingPlugin
{
    public class CounterCsvWriter
    {
        public string GetChannelName() 
        {
            return _channelName;
        }

        /// <summary>
        /// Every header, the last included, is followed by ';', so each line ends with a trailing
        /// separator.
        /// </summary>
        public void AppendHeader(StringBuilder sb)
        {
            foreach (var colName in _columnSelector.GetHeaders())
            {
                sb.Append(colName);
                sb.Append(';');
            }

            sb.Append(Environment.NewLine);
        }
        /// <summary>
        /// One line per sample, with columns in the same order as the header; an empty list appends
        /// nothing.
        /// </summary>
        public void AppendRows(StringBuilder sb, List<TimeSample> records)
        {
            foreach (var r in records)
            {
                var columns = _columnSelector.GetRow(r);

                foreach (var value in columns)
                {
                    sb.Append(value);
                    sb.Append(';');
                }

                sb.Append(Environment.NewLine);
            }
        }
        string FindChannelName(Guid channelId)
        {
            var channel = _pluginsConfigReader.FindChannel(channelId);

            // An unknown channel id gives an empty name instead of null.
            return channel != null ? channel.Name : "";
        }

        public CounterCsvWriter(Guid channelId, PeopleCountingVariant variant, PluginContracts.IPluginsConfigReader pluginsConfigReader)
        {
            if (pluginsConfigReader == null) throw new ArgumentNullException("pluginsConfigReader");
            _pluginsConfigReader = pluginsConfigReader;
            // Must follow the assignment above, because FindChannelName reads
            // _pluginsConfigReader.
            _channelName = this.FindChannelName(channelId);
            _columnSelector = new CsvColumnSelector(variant);
        }

        readonly string _channelName;

        readonly CsvColumnSelector _columnSelector;

        readonly PluginContracts.IPluginsConfigReader _pluginsConfigReader;
    }
}
