using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.NewArchive;

namespace ArchiveCommon
{
    /// <summary>
    /// One stream of the archive (or a stack of thinning layers of it): its fragments and time
    /// intervals, and reads from a moment.
    /// </summary>
    public interface ILayerSource<T> : IDisposable
    {
        T GetSource();

        ArchiveStream CreateReader(DateTime time, SearchTypes searchType);

        List<RecordFragment> FindFragments(DateTime from, DateTime to);

        List<RecordFragment> FindFragmentsAt(DateTime at);

        List<ArchiveDateTimeInterval> GetDateTimeIntervals(DateTime from, DateTime to);
    }
}
