/*
 * Accepts a face group only when its name equals the stored name exactly, with case-sensitive
 * comparison.
 */
namespace FaceStorage
{
    using FaceRecognition.Common;

    internal class FaceGroupNameFilter : IRecordFilter<FaceGroup>
    {
        private readonly string name;

        public FaceGroupNameFilter(string name)
        {
            this.name = name;
        }

        public bool Matches2(FaceGroup group)
        {
            return group.Name == this.name;
        }
    }
}
