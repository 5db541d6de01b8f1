/*
 * Accepts a face record when at least one group it belongs to has the stored id. The search stops
 * at the first hit, and a record with no groups never matches.
 */
namespace FaceStorage
{
    using FaceRecognition.Common;
    using System;
    using System.Linq;

    internal class FaceRecordGroupIdFilter : IRecordFilter<FaceRecord>
    {
        private readonly Guid groupId;

        public FaceRecordGroupIdFilter(Guid groupId)
        {
            this.groupId = groupId;
        }

        public bool Matches2(FaceRecord record)
        {
            return record.Groups.Any(new Func<FaceGroup, bool>(this.IsTargetGroup));
        }

        private bool IsTargetGroup(FaceGroup group)
        {
            return group.Id == this.groupId;
        }
    }
}
