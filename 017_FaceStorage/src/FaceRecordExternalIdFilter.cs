/*
 * Accepts a face record only when its external id equals the stored string exactly; the comparison
 * is case-sensitive and null matches only null.
 */
namespace FaceStorage
{
    using FaceRecognition.Common;

    internal class FaceRecordExternalIdFilter : IRecordFilter<FaceRecord>
    {
        private readonly string externalId;

        public FaceRecordExternalIdFilter(string externalId)
        {
            this.externalId = externalId;
        }

        public bool Matches2(FaceRecord record)
        {
            return record.ExternalId == this.externalId;
        }
    }
}
