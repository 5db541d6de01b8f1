/*
 * Finds regions in a frame by running a FaceDetectorNetwork through ModelDetector and turning each
 * detection's position and size into a DetectionBox. Status reports Initialized on every call
 * without asking the detector.
 */
namespace NeuralInference
{
    using DetectionTypes;
    using ImageTypes;
    using ImageFrame = Gardalor.Common.FrameData;
    using IImageProcessor = Gardalor.Common.IImageScaler;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;
    using AnalyseTools.NeuralNetworks;

    internal sealed class ObjectDetector3 : IRegionDetector, IDisposable
    {
        private readonly ModelDetector<FaceDetectorNetwork> detector;

        public ObjectDetector3([NotNull] byte[] model, [NotNull] ComputeDevice device)
        {
            detector = new ModelDetector<FaceDetectorNetwork>(model, device);
        }
        
        [UsedImplicitly]
        public global::ModelInvokers.StatusCodes Status()
        {
            return global::ModelInvokers.StatusCodes.Initialized;
        }
        public void Dispose()
        {
            detector.Dispose();
        }

        [NotNull]
        [ItemNotNull]
        public IEnumerable<DetectionBox> FindRegions([NotNull] ImageFrame image, float threshold)
        {
            // threshold comes from the caller, while 0.35 is fixed as the third argument on every
            // call.
            IEnumerable<Detection> detections = detector.Detect(image, threshold, 0.35f);
            // Select is lazy, so each detection becomes a DetectionBox only when the caller
            // enumerates the result, and enumerating twice builds the boxes twice.
            return detections.Select(box => new DetectionBox
            {
                Location = new BoxLocation
                {
                    X = box.GetX(),
                    Y = box.GetY()
                },
                Size = new BoxSize
                {
                    Width = box.GetWidth(),
                    Height = box.GetHeight()
                }
            });
        }
    }
}
