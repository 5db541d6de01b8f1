/*
 * Extends FaceRecord with one FacePatterns value, read and written through a get/set method pair.
 */
using FaceRecognition.Common;

namespace FaceStorage
{
    internal class PatternedFaceRecord : FaceRecord
    {
        public FacePatterns GetPatterns() { return patterns; }

        public void SetPatterns(FacePatterns value) { patterns = value; }
        private FacePatterns patterns;
    }
}
