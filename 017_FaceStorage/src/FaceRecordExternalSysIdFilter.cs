/*
 * Accepts a face record only when its ExternaSyslId value equals the stored string exactly; the
 * comparison is case-sensitive and null matches only null.
 */
namespace FaceStorage
{
    using FaceRecognition.Common;

    internal class FaceRecordExternalSysIdFilter : IRecordFilter<FaceRecord>
    {
        private readonly string externalSysId;

        public FaceRecordExternalSysIdFilter(string externalSysId)
        {
            this.externalSysId = externalSysId;
        }

        public bool Matches2(FaceRecord record)
        {
            return record.ExternaSyslId == this.externalSysId;
        }
    }
}
