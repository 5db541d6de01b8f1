/*
 * Numbers each model kind with an explicit value, from 0 to 27 with none skipped, and is visible
 * only inside its assembly.
 */
namespace AnalyseTools.NeuralNetworks
{
    internal enum ModelType
    {
        MultiBox3Detector = 0,
        HardHatDetector = 1,
        FaceDetector = 2,
        PersonVehicleBoxDetector = 3,
        HardHatClassifier = 4,
        AgeClassifier = 5,
        FaceFilterClassifier = 6,
        HumanFilter = 7,
        FaceEmbeddingProcessor = 8,
        GenderProcessor = 9,
        FaceLandmarksProcessor = 10,
        FaceFilterMultipleClassifier = 11,
        FaceEmotionsProcessor = 12,
        FaceNFilter = 13,
        FaceLandmarksLight = 14,
        FaceEmbeddingLight = 15,
        HumanIndexer = 16,
        VehicleIndexer = 17,
        VehicleFilter = 18,
        HumanAttribExtractor = 19,
        VehicleAttribExtractor = 20,
        QueueMultiBox3Processor = 21,
        FaceMaskClassifier = 22,
        MultiBox4Detector = 23,
        SkeletonDetector = 24,
        SafetyVestClassifier = 25,
        PatchFireDetector = 26,
        /// <summary>
        /// Because every value is explicit, reordering members leaves each number unchanged; a new
        /// member needs an unused value, and 28 is the next free one.
        /// </summary>
        MultiBox5Detector = 27
    }
}
