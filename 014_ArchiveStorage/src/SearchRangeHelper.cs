/*
 * Static helpers that compare an archive file's time span, from its header Name time to its
 * Category time, with a search time under a given SearchTypes mode.
 */
namespace ArchiveStorage
{
    using System;
    using Gardalor.NewArchive;
    internal class SearchRangeHelper
    {
        #region Static Methods

        public static bool IsNoLimit(SearchTypes searchType)
        {
            // None and RightBoundNotNull count as unlimited, so IsOutsideRange returns false for
            // them and MatchesNoLimit returns true.
            return searchType == SearchTypes.RightBoundNotNull || searchType == SearchTypes.None;
        }
        public static bool IsOutsideRange(ArchivePointer pointer, DateTime time,
                                          SearchTypes searchType)
        {
            if ( IsNoLimit(searchType) )
            {
                return false;
            }

            var container = pointer.Container;

            // Left-bound modes reject a file only when the time is strictly after its Name time;
            // other modes also reject equality, so a time equal to the Name time is inside here
            // but outside in the else branch.
            if ( searchType == SearchTypes.LeftBoundNotNull || searchType == SearchTypes.LeftAndRightBounds )
            {
                if ( time > container.FileHeader.Name.Time )
                {
                    return true;
                }
            }
            else
            {
                if ( time >= container.FileHeader.Name.Time )
                {
                    return true;
                }
            }

            return false;
        }

        public static TimeSpan GetDistanceToRange(ArchivePointer pointer,
                                                  DateTime time, SearchTypes searchType)
        {
            try
            {
                var container = pointer.Container;

                // Zero when the time falls within the file's span, ends included; otherwise the
                // distance to the nearer end. For a file spanning 10:00–10:30 and a time of 10:40,
                // the distances are 40 and 10 minutes, giving 10.
                if ( container.FileHeader.Name.Time <= time && time <= container.FileHeader.Category.Time )
                {
                    return ( TimeSpan.Zero );
                }

                var toFirst = container.FileHeader.Name.Time.Subtract(time).Duration();
                var toLast = container.FileHeader.Category.Time.Subtract(time).Duration();
                return toFirst < toLast ? toFirst : toLast;
            }
            catch (ArgumentOutOfRangeException e)
            {
                // Subtract failures are logged and reported as zero distance, the same result as a
                // time inside the span.
                ArchiveLogs.ErrorLog.Error(e, "Error in datetime.subtract ().");
                return ( TimeSpan.Zero );
            }
        }

        public static bool MatchesNoLimit(ArchivePointer pointer, DateTime time,
                                          SearchTypes searchType)
        {
            // Depends only on the search type; pointer and time do not affect the result.
            return ( IsNoLimit(searchType) );
        }
        #endregion
    }
}
