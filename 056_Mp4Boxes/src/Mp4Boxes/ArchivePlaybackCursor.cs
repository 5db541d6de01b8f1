/*
 * Finds where archive playback should start and stop within a list of fragments fetched through
 * the supplied query delegate. It handles forward, backward and DVR-style searches. UpdatePosition
 * picks one seek method from the search parameters, and that method stores the fragment list,
 * position and end time in fields. The Fragments and EndTime getters only return those fields, so
 * they hold real values only after Position or UpdatePosition has run. Forward and backward
 * searches widen the query window from a day up to the whole archive until fragments turn up. An
 * empty result ends with EndOfArchiveException.
 */
using Gardalor.IpDevices.Storage.Archive;
using Gardalor.RealTimeFrameProviding;
using Basic.Exceptions;
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    /// <summary>
    ///     Класс наполнитель фрагментов начала и конца архива
    /// </summary>
    /// <typeparam name="TFragment">Архивный фрагмент</typeparam>
    public class ArchivePlaybackCursor<TFragment>
        where TFragment : ArchiveFragment
    {
        /// <summary>
        ///     Коллекция архивных фрагментов
        /// </summary>
        private List<TFragment> fragments;

        /// <summary>
        ///     Конец найденного архива
        /// </summary>
        private System.DateTime endTime;

        /// <summary>
        ///     Параметры подключения
        /// </summary>
        protected readonly ArchiveSubStreamParameters searchParameters;

        /// <summary>
        ///     Начало найденного архива
        /// </summary>
        private System.DateTime position;


        /// <summary>
        /// Called as (from, to) and returns the fragments in that range. Every seek treats the
        /// first element as the earliest fragment and the last as the latest.
        /// </summary>
        private readonly Func<System.DateTime, System.DateTime, List<TFragment>> fragmentsQuery;

        /// <summary>
        ///     Класс наполнитель фрагментов начала и конца архива
        /// </summary>
        public ArchivePlaybackCursor(ArchiveSubStreamParameters searchParameters,
            Func<System.DateTime, System.DateTime, List<TFragment>> fragmentsQuery)
        {
            this.searchParameters = searchParameters;
            this.fragmentsQuery = fragmentsQuery;
        }

        /// <summary>
        ///     Подготовить данные
        /// </summary>
        public virtual void UpdatePosition()
        {
            var forward = searchParameters.Forward;
            // Only an explicit false selects backward playback. A null Forward counts as forward.
            if (forward.GetValueOrDefault() == false && forward.HasValue)
            {
                SeekBackward();
            }
            else if (searchParameters.DvrSearchMode == DvrSearchMode.Greater)
            {
                SeekInDvrMode();
            }
            else
            {
                // The default path, used when playback is forward and DvrSearchMode is not
                // Greater.
                SeekWithinFragments();
            }
        }

        /// <summary>
        ///     Начало найденного архива
        /// </summary>
        public DateTime Position
        {
            get
            {
                // Each read reruns the full search, including the fragment query, and can throw
                // EndOfArchiveException.
                UpdatePosition();
                return position;
            }
        }

        /// <summary>
        ///     Конец найденного архива
        /// </summary>
        public DateTime EndTime
        {
            // Holds the default DateTime until a seek has run.
            get { return endTime; }
        }

        /// <summary>
        ///     Коллекция архивных фрагментов
        /// </summary>
        public List<TFragment> Fragments
        {
            // Null until a seek has run.
            get { return fragments; }
        }

        /// <summary>
        ///     Подготовить данные в обычхом режиме воспроизведения
        /// </summary>
        protected void SeekWithinFragments()
        {
            fragments = LoadFragments();
            if (fragments.Count != 0)
            {
                // The latest fragment supplies both the clamp for late start times and the end
                // time.
                var archiveFragment = fragments[fragments.Count - 1];
                // A requested time before the archive is moved forward to the first fragment's
                // start.
                if (searchParameters.StartTime < fragments[0].StartTime)
                {
                    position = fragments[0].StartTime;
                }
                else
                {
                    if (searchParameters.StartTime > archiveFragment.EndTime)
                    {
                        // A request past the archive's end starts one minute before the end when
                        // the fragment is long enough. For example, a last fragment of 10:00–10:30
                        // and a request at 11:00 give 10:29. A fragment of a minute or less starts
                        // at its own StartTime.
                        if (archiveFragment.Duration.TotalMinutes > 1.0)
                        {
                            position = archiveFragment.EndTime.AddMinutes(-1.0);
                        }
                        else
                        {
                            position = archiveFragment.StartTime;
                        }
                    }
                    else
                    {
                        // Each fragment is checked for containing the requested time, then the gap
                        // before the next fragment is checked.
                        for (var i = 0; i < fragments.Count; i++)
                        {
                            var fragment = fragments[i];
                            if (TrySelectInFragment(fragment))
                            {
                                break;
                            }

                            if (i != fragments.Count - 1)
                            {
                                var nextFragment = fragments[i + 1];
                                if (TrySelectInGap(fragment, nextFragment))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                // Forward playback always ends at the end of the latest fragment, whichever
                // fragment holds the position.
                endTime = archiveFragment.EndTime;
                return;
            }

            throw new EndOfArchiveException("No fragments for playback");
        }

        /// <summary>
        ///     Подготовить данные в режиме PTZ
        /// </summary>
        protected void SeekInDvrMode()
        {
            // DVR mode runs a single query from the requested time up to now and does not widen
            // the window.
            fragments = fragmentsQuery(searchParameters.StartTime, System.DateTime.UtcNow);
            if (fragments.Count != 0)
            {
                var startTime = fragments[0].StartTime;
                var firstEndTime = fragments[0].EndTime;
                // Bounds are inclusive. A time outside the first returned fragment snaps to that
                // fragment's start.
                if (searchParameters.StartTime >= startTime && searchParameters.StartTime <= firstEndTime)
                {
                    position = searchParameters.StartTime;
                }
                else
                {
                    position = startTime;
                }

                // The end time comes from the last fragment in the result.
                endTime = fragments[fragments.Count - 1].EndTime;
                return;
            }

            throw new EndOfArchiveException("No fragments for playback");
        }

        /// <summary>
        ///     Получить список архивных фрагментов
        /// </summary>
        private List<TFragment> LoadFragments()
        {
            var list = new List<TFragment>();
            // Enum.GetValues yields the values in declaration order, so the window grows Day,
            // Week, Month, Full and the first non-empty result wins.
            foreach (ArchiveFragmentsSearchInterval archiveFragmentsSearchInterval in Enum.GetValues(
                typeof(ArchiveFragmentsSearchInterval)))
            {
                if (archiveFragmentsSearchInterval == ArchiveFragmentsSearchInterval.Day)
                {
                    // Every query ends at the current UTC time, so fragments after the requested
                    // time are also returned.
                    list = fragmentsQuery(searchParameters.StartTime.AddDays(-1.0), System.DateTime.UtcNow);
                }
                else if (archiveFragmentsSearchInterval == ArchiveFragmentsSearchInterval.Week)
                {
                    list = fragmentsQuery(searchParameters.StartTime.AddDays(-7.0), System.DateTime.UtcNow);
                }
                else if (archiveFragmentsSearchInterval == ArchiveFragmentsSearchInterval.Month)
                {
                    list = fragmentsQuery(searchParameters.StartTime.AddMonths(-1), System.DateTime.UtcNow);
                }
                else if (archiveFragmentsSearchInterval == ArchiveFragmentsSearchInterval.Full)
                {
                    // The widest window starts at 1970-01-01.
                    list = fragmentsQuery(new System.DateTime(1970, 1, 1), System.DateTime.UtcNow);
                }

                if (list.Count != 0)
                {
                    return list;
                }
            }

            // Reached only when every window came back empty, so the caller gets an empty list.
            return list;
        }

        /// <summary>
        ///     Проверить нахождение начальных параметров в зазоре между фрагментами и ближайший фрагмент
        /// </summary>
        private bool TrySelectInGap(ArchiveFragment fragment, ArchiveFragment nextFragment)
        {
            // The bounds are strict, so a time exactly on a fragment edge is left to
            // TrySelectInFragment.
            if (searchParameters.StartTime > fragment.EndTime && searchParameters.StartTime < nextFragment.StartTime)
            {
                // A tie goes to the next fragment. With fragments 10:00–10:10 and 10:20–10:30, a
                // request at 10:12 is 2 minutes from the first and 8 from the second, so it gives
                // 10:09.
                if (searchParameters.StartTime - fragment.EndTime < nextFragment.StartTime - searchParameters.StartTime)
                {
                    position = fragment.Duration.TotalMinutes > 1.0 ? fragment.EndTime.AddMinutes(-1.0) : fragment.StartTime;
                    return true;
                }

                // The method returns false here even though it sets the position. The caller's
                // loop continues, but no later fragment can match a time earlier than its own
                // start, so the value 10:20 (for a request at 10:18) stays.
                position = nextFragment.StartTime;
            }

            return false;
        }

        /// <summary>
        ///     Проверить нахождение начальных параметров в области текущего фрагмента
        /// </summary>
        private bool TrySelectInFragment(ArchiveFragment fragment)
        {
            // Both bounds are inclusive, so a time equal to a fragment's start or end is played
            // from exactly there.
            if (searchParameters.StartTime >= fragment.StartTime && searchParameters.StartTime <= fragment.EndTime)
            {
                position = searchParameters.StartTime;
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Подготовить данные в обратном порядке
        /// </summary>
        private void SeekBackward()
        {
            fragments = LoadFragments();
            if (fragments.Count != 0)
            {
                var archiveFragment = fragments[fragments.Count - 1];
                // A request after the archive's end starts backward playback from the latest
                // fragment's end.
                if (searchParameters.StartTime > archiveFragment.EndTime)
                {
                    position = archiveFragment.EndTime;
                }
                else if (searchParameters.StartTime < fragments[0].StartTime)
                {
                    // For a time before the archive, a fragment longer than one minute gives its
                    // StartTime plus one minute, which lies inside the fragment. A shorter
                    // fragment gives its EndTime.
                    position = fragments[0].Duration.TotalMinutes > 1.0
                        ? fragments[0].StartTime.AddMinutes(1.0)
                        : fragments[0].EndTime;
                }
                else
                {
                    // Reached only when the requested time lies within the archive's overall span.
                    SelectBackwardFragment();
                }

                // Backward playback ends at the earliest fragment's start, the mirror of the
                // forward case.
                endTime = fragments[0].StartTime;
                return;
            }

            throw new EndOfArchiveException("No fragments for playback");
        }

        /// <summary>
        ///     Определить наиболее подходящий фрагмент архива для ситуации обратного порядка позиционирования
        /// </summary>
        private void SelectBackwardFragment()
        {
            for (var i = 0; i < fragments.Count; i++)
            {
                var fragment = fragments[i];
                // The loop stops when a fragment contains the requested time, which sets the
                // position to that time, or when the last fragment is reached.
                if (TrySelectInFragment(fragment) || i == fragments.Count - 1)
                {
                    break;
                }

                var archiveFragment = fragments[i + 1];
                if (searchParameters.StartTime > fragment.EndTime && searchParameters.StartTime < archiveFragment.StartTime)
                {
                    // A tie goes to the next fragment. With fragments 10:00–10:10 and 10:20–10:30,
                    // a request at 10:12 gives 10:10, and a request at 10:18 gives 10:21.
                    if (searchParameters.StartTime - fragment.EndTime < archiveFragment.StartTime - searchParameters.StartTime)
                    {
                        position = fragment.EndTime;
                        break;
                    }

                    // When the next fragment is nearer, a fragment longer than one minute gives a
                    // position one minute after its start. Otherwise the position is its
                    // EndTime.
                    if (archiveFragment.Duration.TotalMinutes > 1.0)
                    {
                        position = archiveFragment.StartTime.AddMinutes(1.0);
                        break;
                    }

                    position = archiveFragment.EndTime;
                    break;
                }
            }
        }

        /// <summary>
        ///     Интервалы поиска архивных фрагментов
        /// </summary>
        private enum ArchiveFragmentsSearchInterval
        {
            /// <summary>
            /// The order of these members sets the order in which LoadFragments widens its search.
            /// </summary>
            Day,
            Week,
            Month,
            Full
        }
    }
    }
