/*
 * Accepts a face group only when its external id equals the stored string exactly; the comparison
 * is case-sensitive and null matches only null.
 */
namespace FaceStorage
{
    using FaceRecognition.Common;

    internal class FaceGroupExternalIdFilter : IRecordFilter<FaceGroup>
    {
        private readonly string externalId;

        public FaceGroupExternalIdFilter(string externalId)
        {
            this.externalId = externalId;
        }

        public bool Matches2(FaceGroup group)
        {
            return group.ExternalId == this.externalId;
        }
    }
}
