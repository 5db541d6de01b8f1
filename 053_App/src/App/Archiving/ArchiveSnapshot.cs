using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using AppServices;

namespace App.Archiving
{
    /// <summary>
    /// Immutable after construction. The archive key and the fragment list must not be null, but
    /// the list may be empty.
    /// </summary>
    internal class ArchiveSnapshot
    {
        private ArchiveKey archiveInfo;
        private List<RecordFragment> recordFragments;
        private bool isComplete;

        public ArchiveKey GetArchiveInfo()
        {
            return archiveInfo;
        }

        private void SetArchiveInfo(ArchiveKey value)
        {
            archiveInfo = value;
        }

        public List<RecordFragment> GetRecordFragments()
        {
            return recordFragments;
        }

        private void SetRecordFragments(List<RecordFragment> value)
        {
            recordFragments = value;
        }

        public bool GetIsComplete()
        {
            return isComplete;
        }

        private void SetIsComplete(bool value)
        {
            isComplete = value;
        }

        public ArchiveSnapshot(ArchiveKey archiveInfo, List<RecordFragment> achiveFragments, bool isEnd)
        {
            if (archiveInfo == null)
            {
                throw new ArgumentNullException("archiveInfo");
            }
            if (achiveFragments == null)
            {
                throw new ArgumentNullException("achiveFragments");
            }
            SetArchiveInfo(archiveInfo);
            SetRecordFragments(achiveFragments);
            SetIsComplete(isEnd);
        }
    }
}
