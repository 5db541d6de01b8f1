/*
 * Collects people-counting results from all channels in one process-wide instance and appends them
 * as semicolon-separated rows to a CSV file. GetInstance creates the instance on its first call;
 * later calls return it unchanged, whatever arguments they pass. Record turns counts into rows in
 * an in-memory buffer. Once more than ten seconds of event time have passed since the last write,
 * SaveData appends the buffer to the file. A single lock object guards both instance creation and
 * the buffer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Gardalor.Analysis.TrackerNS;
using PluginContracts;

namespace HeatmapTracking
{
    public class PeopleCountingExporter
    {
        private readonly ArchiveSession configReader;

        private readonly bool isEnabled;
        private DateTime lastExportTime;
        private readonly string fileName;
		private readonly StringBuilder sb;
        public static string name = "PcTransactionExport";
        /// <summary>The export marker: transactions are exported while this file is in the server's folder.</summary>
        public static string ExportEnabledFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

		private static readonly TimeSpan ExportPeriod = new TimeSpan(0, 0, 0, 10);
        private static PeopleCountingExporter _Instance = null;
        private static readonly object gate = new object();
        static public PeopleCountingExporter GetInstance(ArchiveSession configReader, ChannelSettings channelSettings)
        {
            if(_Instance == null)
            {
                lock(gate)
                {
                    if (_Instance == null)
                        _Instance = new PeopleCountingExporter(configReader, channelSettings);
                }
            }
            return _Instance;
        }

        /// <summary>
        /// With null settings or an empty alert list the exporter stays disabled and creates no
        /// folder, file or buffer; otherwise the first alert's path decides where the file goes.
        /// </summary>
        private PeopleCountingExporter(ArchiveSession configReader, ChannelSettings channelSettings)
        {
            if (configReader == null)
                throw new ArgumentNullException("pluginsConfigReader");
            this.configReader = configReader;

			if(channelSettings == null || channelSettings.Alerts.Count == 0)
			{
				isEnabled = false;
				return;
			}

			isEnabled = true;
			var pathToSaveData = channelSettings.Alerts[0].PathToSavedPCData;

            lastExportTime = DateTime.UtcNow;
            if (!Directory.Exists(pathToSaveData))
                Directory.CreateDirectory(pathToSaveData);

            // The name embeds the local creation time in day-month-year#hour-minute-second form,
            // so each new instance normally gets a new file, and the header is written only when
            // the file does not exist yet.
            fileName = Path.Combine(pathToSaveData, "PeopleCounting" + $"{lastExportTime.ToLocalTime():ddMMyyyy#HH-mm-ss}" + ".csv");
            sb = new StringBuilder();
            if (File.Exists(fileName) == false)
            {
                try
                {
                	using var writer = new StreamWriter(fileName, true, Encoding.UTF8);
					writer.WriteLine("Channel; TimeStamp; In; Out;");
					writer.Close();
                }
                catch (System.IO.IOException e)
                {
                    Debug.WriteLine("CSV_export exception: " + e.Message);
                }
            }
        }


        public void Record(long inRes, long outRes, Guid id, DateTime timeStamp)
        {
			if (isEnabled == false)
				return;

            lock (gate)
            {
                // A call with both counts zero adds no rows but can still trigger a write.
                if (inRes != 0 || outRes != 0)
                    AddNewTransaction(inRes, outRes, id, timeStamp);
                if (timeStamp - lastExportTime > ExportPeriod)
                {
                    SaveData();
                    // The period restarts from the event time of the call that wrote, not from the
                    // wall clock.
                    lastExportTime = timeStamp;
                }
            }
        }

        private void SaveData()
        {
            try
            {
                using var writer = new StreamWriter(fileName, true, Encoding.UTF8);
				writer.Write(sb.ToString());
				writer.Close();
                // The buffer is cleared only after a successful write, so rows hit by an
                // IOException stay buffered and are written again on the next attempt.
                sb.Clear();
            }
            catch (System.IO.IOException e)
            {

                Debug.WriteLine("CSV_export exception: " + e.Message);
            }


        }

        /// <summary>
        /// Writes one row per counted person: inRes 2 and outRes 1 give two rows ending 1;0 and one
        /// ending 0;1, all with the same channel name and a timestamp to the second.
        /// </summary>
        private void AddNewTransaction(long inRes, long outRes, Guid id, DateTime timeStamp)
        {
            string channelName = GetChannelName(id);

            for (int i = 0; i < inRes; i++)
            {
				sb.Append(channelName);
				sb.Append(';');
				sb.Append(timeStamp.ToString("dd'/'MM'/'yyyy HH:mm:ss"));
				sb.Append(';');
                sb.Append("1");
				sb.Append(';');
				sb.Append("0");
				sb.Append(';');
				sb.Append(Environment.NewLine);
                
            }
            for (int i = 0; i < outRes; i++)
            {
				sb.Append(channelName);
				sb.Append(';');
				sb.Append(timeStamp.ToString("dd'/'MM'/'yyyy HH:mm:ss"));
				sb.Append(';');
				sb.Append("0");
				sb.Append(';');
				sb.Append("1");
				sb.Append(';');
				sb.Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// An unknown channel id produces an empty name column rather than an exception.
        /// </summary>
        private string GetChannelName(Guid id)
        {
            ChannelHandle ch = configReader.FindChannel(id);
            if (ch == null)
                return "";
            return ch.Name;

        }
    }
}
