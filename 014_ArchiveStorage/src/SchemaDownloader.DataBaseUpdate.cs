/*
 * Converts between EventRecord and ArchiveTable, keeping only rows whose SaveOptions contain a
 * given flag. ToStoredEvents and ToUnifiedLogEvents both go through FilterByEventSaveOptions,
 * while ToRecordSet copies every row back without filtering.
 */
using ArchiveCommon;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
    {
    public class EventRecordConverter
    {
        /// <summary>
        /// With regularOneAsWell false, rows marked RegularEvent are dropped even when they carry
        /// the RealTimeFrameProvider flag.
        /// </summary>
        public static ArchiveTable ToStoredEvents(EventRecord a, bool regularOneAsWell = true)
        {
            return FilterByEventSaveOptions(a, EventSaveOptions.RealTimeFrameProvider, regularOneAsWell);
        }

        public static ArchiveTable ToUnifiedLogEvents(EventRecord source)
        {
            return FilterByEventSaveOptions(source, EventSaveOptions.UnifiedLog);
        }

        public static EventRecord ToRecordSet(ArchiveTable source)
        {
            var result = new EventRecord(source.DbGuid(), source.GetName());

            var ii = 0;
            for (int i = 0; i < source.DbElementsCount(); i++)
            {
                result.MakeDbElementAlwaysFixed(ii, source.DbElementAt(i));
                ii++;
            }
            return result;
        }

        /// <summary>
        /// For the UnifiedLog flag the table takes the UnifiedLogEvent type GUID and the database
        /// name configured for it in ConfigHub, not the source's own GUID and name; the source Id
        /// is kept either way.
        /// </summary>
        static ArchiveTable FilterByEventSaveOptions(EventRecord source, EventSaveOptions option, bool regularOneAsWell = true)
        {
            var result = new ArchiveTable(option.HasFlag(EventSaveOptions.UnifiedLog) ?
                    typeof(UnifiedLogEvent).GUID : source.DbGuid(), 
                source.Id, option.HasFlag(EventSaveOptions.UnifiedLog) ? 
                        ConfigHub.GetInstance().EventDescriptions[typeof(UnifiedLogEvent).GUID].DatabaseName : 
                        source.GetName());

            // ii counts only accepted rows, so kept rows sit at consecutive positions: if rows 0
            // and 2 of three pass, they land at 0 and 1.
            int ii = 0;
            for (int i = 0; i < source.DbElementsCount(); i++)
            {
                EventRow second     = source.DbElementAt(i);
                if (second.SaveOptions.HasFlag(option))
                {
                    if (regularOneAsWell||!second.RegularEvent)
                    {
                        result.MakeDbElementAlwaysFixed(ii, second);
                        ii++;
                    }
                }
            }
	        
            return result;
        }
    }
}
