/*
 * Decides whether replication should run at the current local time by working out how many hours
 * are left in a configured weekly window. It also gives two UTC cut-off times taken from the
 * schedule's day and hour limits. A recovery state whose CanRecover is true overrides the schedule
 * with a fixed positive result, and an inactive schedule gives zero. The schedule uses either one
 * start time and duration shared by all enabled days, or a separate start time and duration for
 * each of seven days, numbered 1 for Monday through 7 for Sunday. A window may start late on one
 * day and run past midnight into the next.
 */
using Gardalor.Config;
using Gardalor.NewArchive;
using System;

namespace ArchiveStorage
{
    class ReplicationNeedEvaluator
    {
        /// <summary>
        /// Holds the value ConvertTo returned for the constructor's schedule argument; every
        /// schedule read in this class goes through it.
        /// </summary>
        readonly ReplicationSheduler _ReplicationSheduler;
        /// <summary>
        /// Checked before the schedule; when its CanRecover is true, the schedule is not read at
        /// all.
        /// </summary>
        readonly IRecoveryState _ARGlobalEntry;

        public ReplicationNeedEvaluator(ReplicationSheduler a, IRecoveryState b)
        {
            _ARGlobalEntry = b;
            _ReplicationSheduler = ObjectCloner.CloneHelper.ConvertTo<ReplicationSheduler>(a);
        }

        public bool NeedsReplication()
        {
            // Uses local time, while the two cut-off methods use UTC. A result of zero or a
            // negative number of hours means no replication.
            return IsEnabledForDay(DateTime.Now) > 0;
        }

        public DateTime ReplicationDeadline()
        {
            // For example, MaxDaysBeforeReplicationD of 3 gives the UTC moment exactly three days
            // before now.
            return DateTime.UtcNow.AddDays(-_ReplicationSheduler.MaxDaysBeforeReplicationD);
        }

        public DateTime EarliestNextReplication()
        {
            // For example, MinHoursAfterReplicationD of 6 gives the UTC moment six hours before
            // now.
            return DateTime.UtcNow.AddHours(-_ReplicationSheduler.MinHoursAfterReplicationD);
        }

        /// <summary>
        /// Returns the hours left in the window that covers a. It returns 1 when recovery is
        /// possible and 0 when the schedule is inactive or no window matches. It returns a negative
        /// number when today's window has already closed, and wraps any exception in
        /// ArchiveExternalSyncException.
        /// </summary>
        private double IsEnabledForDay(DateTime a)
        {
            try
            {
                // Returns 1 whatever the day, time or IsActive, which is enough for
                // NeedsReplication to report true.
                if (_ARGlobalEntry.CanRecover())
                    return 1;

                if (!_ReplicationSheduler.IsActive)
                    return 0;

                // Per-day mode: each weekday first tests whether the previous day's window runs
                // past midnight into today, then tests today's own window, each with its own
                // StartTimeN and MaxDurationInHoursDN.
                if (_ReplicationSheduler.IsNotOneShedulerForAllDaysOfWeak)
                {
                    switch (a.DayOfWeek)
                    {
                        // Понедельник, первый день - понедельник, седьмой день - воскресенье
                        case DayOfWeek.Monday:

                            // Sunday's window carries into Monday only if it ends after midnight
                            // and still has time left. With StartTime7 at 22:00 and 4 hours it
                            // ends at 26, so at 01:00 Monday the result is 26 - 24 - 1 = 1 hour.
                            // The current time must also be earlier than StartTime7's time of day.
                            if (_ReplicationSheduler.IsDay7)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime7.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime7.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD7 > 24)
                                        if (_ReplicationSheduler.StartTime7.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD7 - 24 - a.TimeOfDay.TotalHours > 0)
                                            return (_ReplicationSheduler.StartTime7.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD7 - 24 - a.TimeOfDay.TotalHours);

                            // Today's window opened at or before now. With StartTime1 at 08:00, 3
                            // hours and now 09:30, the result is 8 + 3 - 9.5 = 1.5. At 12:00 it is
                            // -1, which NeedsReplication treats as no replication.
                            if (_ReplicationSheduler.IsDay1)
                                if (_ReplicationSheduler.StartTime1.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime1.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD1 - a.TimeOfDay.TotalHours);
                            // Reached when neither window matched, so the method ends by returning
                            // 0.
                            break;

                        // Вторник, первый день - понедельник, седьмой день - Воскресенье
                        case DayOfWeek.Tuesday:

                            // Monday's window carrying into Tuesday. If the time left is not
                            // positive, control falls through to Tuesday's own window instead of
                            // returning.
                            if (_ReplicationSheduler.IsDay1)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime1.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime1.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD1 > 24)
                                        if (_ReplicationSheduler.StartTime1.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD1 - 24 - a.TimeOfDay.TotalHours > 0)
                                            return (_ReplicationSheduler.StartTime1.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD1 - 24 - a.TimeOfDay.TotalHours);

                            // Tuesday uses slot 2. The difference is not clamped, so it turns
                            // negative once the window has ended.
                            if (_ReplicationSheduler.IsDay2)
                                if (_ReplicationSheduler.StartTime2.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime2.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD2 - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Wednesday:

                            // Tuesday's window carrying into Wednesday. For example, StartTime2 at
                            // 23:00 with 2 hours ends at 25, leaving 25 - 24 - 0.5 = 0.5 hours at
                            // 00:30.
                            if (_ReplicationSheduler.IsDay2)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime2.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime2.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD2 > 24)
                                        if (_ReplicationSheduler.StartTime2.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD2 - 24 - a.TimeOfDay.TotalHours > 0)
                                            return (_ReplicationSheduler.StartTime2.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD2 - 24 - a.TimeOfDay.TotalHours);

                            // Wednesday uses slot 3; a start exactly equal to now still counts,
                            // giving the full MaxDurationInHoursD3.
                            if (_ReplicationSheduler.IsDay3)
                                if (_ReplicationSheduler.StartTime3.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime3.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD3 - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Thursday:

                            // Slot 3 is the previous day here, so Wednesday's late window can
                            // extend into Thursday.
                            if (_ReplicationSheduler.IsDay3)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime3.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime3.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD3 > 24)
                                        if (_ReplicationSheduler.StartTime3.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD3 - 24 - a.TimeOfDay.TotalHours > 0)
                                            return (_ReplicationSheduler.StartTime3.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD3 - 24 - a.TimeOfDay.TotalHours);

                            if (_ReplicationSheduler.IsDay4)
                                if (_ReplicationSheduler.StartTime4.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime4.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD4 - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Friday:

                            // Thursday's slot 4 carrying into Friday; a window ending exactly at
                            // midnight gives a sum of 24, which is not greater than 24 and never
                            // carries over.
                            if (_ReplicationSheduler.IsDay4)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime4.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime4.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD4 > 24)
                                        if (_ReplicationSheduler.StartTime4.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD4 - 24 - a.TimeOfDay.TotalHours > 0)
                                            return (_ReplicationSheduler.StartTime4.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD4 - 24 - a.TimeOfDay.TotalHours);

                            if (_ReplicationSheduler.IsDay5)
                                if (_ReplicationSheduler.StartTime5.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime5.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD5 - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Saturday:

                            // Friday's slot 5 carrying into Saturday.
                            if (_ReplicationSheduler.IsDay5)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime5.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime5.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD5 > 24)
                                        if (_ReplicationSheduler.StartTime5.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD5 - 24 - a.TimeOfDay.TotalHours > 0)
                                            return (_ReplicationSheduler.StartTime5.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD5 - 24 - a.TimeOfDay.TotalHours);

                            if (_ReplicationSheduler.IsDay6)
                                if (_ReplicationSheduler.StartTime6.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime6.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD6 - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Sunday:

                            // Saturday's slot 6 carrying into Sunday.
                            if (_ReplicationSheduler.IsDay6)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime6.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime6.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD6 > 24)
                                        if (_ReplicationSheduler.StartTime6.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD6 - 24 - a.TimeOfDay.TotalHours > 0)
                                            return (_ReplicationSheduler.StartTime6.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD6 - 24 - a.TimeOfDay.TotalHours);

                            // Sunday is slot 7; its carry-over past midnight is tested in the
                            // Monday case, which closes the week.
                            if (_ReplicationSheduler.IsDay7)
                                if (_ReplicationSheduler.StartTime7.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime7.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD7 - a.TimeOfDay.TotalHours);
                            break;
                    }
                }
                else
                {
                    // Shared mode: the day flags are still read per day, but every day uses one
                    // StartTime and one MaxDurationInHoursD.
                    switch (a.DayOfWeek)
                    {
                        // Понедельник, первый день - понедельник, седьмой день - воскресенье
                        case DayOfWeek.Monday:

                            // Unlike per-day mode, a carry-over that is not positive returns 0 at
                            // once. Falling through could not match anyway: this branch needs now
                            // before StartTime, and today's check needs now at or after the same
                            // StartTime.
                            if (_ReplicationSheduler.IsDay7)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD > 24)
                                        return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours > 0) ?
                                            (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours) : 0;

                            // For example, StartTime at 20:00 with 6 hours at 21:00 Monday gives
                            // 20 + 6 - 21 = 5 hours.
                            if (_ReplicationSheduler.IsDay1)
                                if (_ReplicationSheduler.StartTime.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - a.TimeOfDay.TotalHours);
                            break;

                        // Вторник, первый день - понедельник, седьмой день - Воскресенье
                        case DayOfWeek.Tuesday:

                            // Monday's flag, IsDay1, decides whether the shared window that began
                            // on Monday still covers early Tuesday.
                            if (_ReplicationSheduler.IsDay1)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD > 24)
                                        return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours > 0) ?
                                            (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours) : 0;

                            if (_ReplicationSheduler.IsDay2)
                                if (_ReplicationSheduler.StartTime.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Wednesday:

                            // With StartTime at 22:00 and 5 hours, Wednesday at 02:00 gives 22 + 5
                            // - 24 - 2 = 1 hour, provided IsDay2 is set.
                            if (_ReplicationSheduler.IsDay2)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD > 24)
                                        return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours > 0) ?
                                            (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours) : 0;

                            if (_ReplicationSheduler.IsDay3)
                                if (_ReplicationSheduler.StartTime.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Thursday:

                            if (_ReplicationSheduler.IsDay3)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD > 24)
                                        return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours > 0) ?
                                            (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours) : 0;

                            // Thursday's flag, IsDay4, governs the window that starts on Thursday;
                            // Friday's carry-over reads the same flag.
                            if (_ReplicationSheduler.IsDay4)
                                if (_ReplicationSheduler.StartTime.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Friday:

                            if (_ReplicationSheduler.IsDay4)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD > 24)
                                        return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours > 0) ?
                                            (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours) : 0;

                            if (_ReplicationSheduler.IsDay5)
                                if (_ReplicationSheduler.StartTime.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Saturday:

                            // Friday's flag, IsDay5, governs carry-over into Saturday.
                            if (_ReplicationSheduler.IsDay5)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD > 24)
                                        return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours > 0) ?
                                            (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours) : 0;

                            if (_ReplicationSheduler.IsDay6)
                                if (_ReplicationSheduler.StartTime.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - a.TimeOfDay.TotalHours);
                            break;

                        case DayOfWeek.Sunday:

                            // Saturday's flag, IsDay6, governs carry-over into Sunday.
                            if (_ReplicationSheduler.IsDay6)
                                if (a.TimeOfDay < _ReplicationSheduler.StartTime.TimeOfDay)
                                    if (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD > 24)
                                        return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours > 0) ?
                                            (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - 24 - a.TimeOfDay.TotalHours) : 0;

                            // Sunday's flag, IsDay7, is also read by the Monday case for its
                            // carry-over.
                            if (_ReplicationSheduler.IsDay7)
                                if (_ReplicationSheduler.StartTime.TimeOfDay <= a.TimeOfDay)
                                    return (_ReplicationSheduler.StartTime.TimeOfDay.TotalHours + _ReplicationSheduler.MaxDurationInHoursD - a.TimeOfDay.TotalHours);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure, including one thrown by CanRecover, so callers see a single
                // exception type.
                throw new ArchiveExternalSyncException("Error during the resolution of the need for replication.", ex);
            }

            // Reached when the switch breaks without a matching window, or when the day matches no
            // case.
            return 0;
        }
    }

    /// <summary>
    /// Answers IRecoveryState from the modes reported by ArchiveTimeSourceProvider, and holds no
    /// state of its own.
    /// </summary>
    class DefaultReplicationPolicy : IRecoveryState
    {
        public bool CanRecover()
        {
            // True in simulation mode, which makes IsEnabledForDay return 1 at any time.
            return ArchiveCommon.ArchiveTimeSourceProvider.IsSimulationMode();
        }

        public bool IsPaused()
        {
            return ArchiveCommon.ArchiveTimeSourceProvider.IsParticipationMode();
        }
    }
}
