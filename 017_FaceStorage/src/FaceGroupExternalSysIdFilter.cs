/*
 * Accepts a face group only when its external system id equals the stored string exactly; the
 * comparison is case-sensitive and null matches only null.
 */
namespace FaceStorage
{
    using FaceRecognition.Common;

    internal class FaceGroupExternalSysIdFilter : IRecordFilter<FaceGroup>
    {
        private readonly string externalSysId;

        public FaceGroupExternalSysIdFilter(string externalSysId)
        {
            this.externalSysId = externalSysId;
        }

        public bool Matches2(FaceGroup group)
        {
            return group.ExternalSysId == this.externalSysId;
        }
    }
}
