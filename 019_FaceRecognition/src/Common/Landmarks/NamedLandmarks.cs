/*
 * Pairs a landmarks object with a name string, both fixed at construction and exposed read-only.
 */
namespace FaceRecognition.Common.Landmarks
{
    public sealed class NamedLandmarks
    {
        private readonly ILandmarksWithAngles _landmarks;
        private readonly string _name;

        public NamedLandmarks(ILandmarksWithAngles landmarks, string name)
        {
            _landmarks = landmarks;
            _name = name;
        }

        public ILandmarksWithAngles Landmarks => _landmarks;

        public string Name => _name;
    }
}
