using System;
using System.Linq;
using Gardalor;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Logging;

namespace Gardalor.ClientServer.XmlProcessors
{
    /// <summary>
    /// Processes queries related to counting the number of people.
    /// </summary>
    /// 
    /// <seealso cref="Gardalor.ClientServer.XmlProcessors.XmlQueryProcessor" />
    [System.Serializable]
    [ClientData]
	class PeopleCountersQueryProcessor : XmlQueryProcessor
	{
        /// <summary>
        /// An object of the ArchiveEventFinder class for reading event data from archive.
        /// </summary>
        private readonly ArchiveEventFinder _archiveEventsReader;

        /// <summary>
        /// Counter data comes from the archive, so this query is refused to unauthenticated
        /// clients.
        /// </summary>
        public override bool NeedAuth
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// PeopleCountersQueryProcessor constructor.
        /// </summary>
        /// 
        /// <param name="archiveEventsReader">An object of the ArchiveEventFinder class for reading event data from archive.</param>
        /// <param name="queryName">Name of the query.</param>
        public PeopleCountersQueryProcessor(ArchiveEventFinder archiveEventsReader, string queryName): base(queryName)
        {
            _archiveEventsReader = archiveEventsReader;
        }

        /// <summary>
        /// Retrieves the number of people counters by calling the RequestHelper.GetPeopleCounters function.
        /// </summary>
        /// 
        /// <param name="queryParams">Dynamic command parameters.</param>
        /// 
        /// <returns>An XML result with the number of people.</returns>
        /// 
        /// <exception cref="Gardalor.GardalorException">
        /// Not a Search_time field
        /// or
        /// No meter data.
        /// </exception>
		public override XmlQueryResult ProcessXmlQuery(dynamic queryParams)
		{
            string channel_id = queryParams.channel_id;

            //checking channel_id for not null
            if(channel_id == null || channel_id == "")
            {
                // Whitespace is not rejected here; it fails Guid parsing below with a different
                // message.
                throw new GardalorException("Not a job Channel_id field");
            }

            //checking for the validity of the transmitted channel_id
            Guid channelId = Guid.Empty;
            try
            {
                // Any parse failure, including format or overflow, is reported under one message
                // and the original exception is dropped.
                channelId = Guid.Parse(channel_id);
            }
            catch (Exception ex)
            {
                throw new GardalorException("Channel_ID is incorrect.");
            }

            //checking the search_time for null
            string search_time = queryParams.search_time;

            if(search_time == null || search_time == "")
            {
                throw new GardalorException("Not a Search_time field");
            }

            //checking search_time for validity
            DateTime searchTimeUTC = DateTime.Now;

            //Checking the search_time field for validity
            try
            {
                // The format is exact with no fractions or zone, e.g. "2020-01-31 14:05:00".
                // AssumeLocal means it is read in server local time, not client time.
                searchTimeUTC = DateTime.ParseExact(search_time, "yyyy-MM-dd HH:mm:ss",
                                  System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                //Convert to UTC
                searchTimeUTC = searchTimeUTC.ToUniversalTime();
            }
            catch(Exception ex)
            {
                throw new GardalorException("Incorrectly specified search_time.");
            }


            XmlQueryResult result = new XmlQueryResult(queryName, true, "");

            long inCount = 0;
            long outCount = 0;

            // Getting the number of people by counter
            PeopleCountingEvent countingEvent = RequestHelper.GetPeopleCounters(_archiveEventsReader, channelId, searchTimeUTC);

            // Missing counter data is an error, not zeros, so clients cannot confuse no data with
            // an empty count.
            if (countingEvent == null)
                throw new GardalorException("No meter data.");

            inCount = countingEvent.InCount;
            outCount = countingEvent.OutCount;

            // Counts are sent as decimal strings because result fields are text.
            result.AddField("in", inCount.ToString());       // number of people as of a given date
            result.AddField("out", outCount.ToString());     // number of people as of a given date

            // Returning the result

            return result;
        }
    }
}
