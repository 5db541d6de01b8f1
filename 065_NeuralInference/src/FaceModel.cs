using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Gardalor.Services;
using AnalyseTools.NeuralNetworks;
using DetectionTypes;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;

namespace NeuralInference
{
    /// <summary>
    /// Neural network to detect faces in an image
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class FaceDetector : IDisposable
    {
        readonly IRegionDetector detector;
        private readonly bool isAvailable;

        /// <summary>
        /// Initialize a new instance of <see cref="FaceDetector"/>.
        /// </summary>
        /// <param name="resource">Library to access neural networks by their IDs.</param>
        public FaceDetector(ComputeDevice resource)
        {
            // Same library identifier as the other face models; "nn6" below selects the detection
            // network.
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
            if (string.IsNullOrEmpty(path))
            {
                // Without the library the detector stays null; GetStatus reports NotFound, while
                // Detect would fail on the null detector.
                isAvailable = false;

                return;
            }

            isAvailable = true;

            var modelData = ModelFileLoader3.LoadModelBytes(path, "nn6");

            // An unknown framework throws here rather than leaving the detector unset.
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    detector = new ObjectDetector3(modelData, resource);
                    break;
                case FrameworkType.Tensorflow:
                    detector = new TensorflowDetectorBackend(modelData, resource.Name());
                    break;
                default:
                    throw new ArgumentOutOfRangeException("GetFramework", string.Format("Unknown neural network framework: {0}", FrameworkLocator.GetFramework()));
            }
        }

        /// <summary>
        /// Loads a model.
        /// </summary>
        /// <returns>Status code</returns>
        public ModelInvokers.StatusCodes GetStatus()
        {
            return isAvailable ? detector.Status() : ModelInvokers.StatusCodes.NotFound;
        }


        /// <summary>
        /// Frees unmanaged resources of the <see cref="FaceDetector"/> instance.
        /// </summary>
        public void Dispose()
        {
            detector?.Dispose();
        }

        /// <summary>
        /// Makes a prediction based on the image.
        /// </summary>
        /// <param name="data">An image containing one or more faces.</param>
        /// <param name="confidence">Number between 0 and 1 which defines detection quality.</param>
        public IEnumerable<DetectionBox> Detect(ImageFrame data, float confidence)
        {
            return detector.FindRegions(data, confidence);
        }
    }

    /// <summary>
    /// Tensorflow-based neural network to detect faces in an image
    /// </summary>
    internal sealed class TensorflowDetectorBackend : IRegionDetector, IDisposable
    {
        private readonly SharedModelCache<FaceDetectionModel> model;

        /// <summary>
        /// Initialize a new instance of <see cref="TensorflowDetectorBackend"/> .
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        public TensorflowDetectorBackend(byte[] modelGraph, string modelFile)
        {
            model = new SharedModelCache<FaceDetectionModel>(modelGraph, modelFile);
        }

        /// <summary>
        /// Loads a model.
        /// </summary>
        /// <returns>Status code</returns>
        public ModelInvokers.StatusCodes Status()
        {
            return model.Model.CurrentStatus();
        }

        /// <summary>
        /// Disposes all used resources.
        /// </summary>
        public void Dispose()
        {
            model.Dispose();
        }

        public IEnumerable<DetectionBox> FindRegions(ImageFrame data, float confidence)
        {
            // The caller's confidence threshold is passed through, together with a fixed 0.35
            // second threshold.
            var res = model.Model.Detect(data, confidence, 0.35f);

            // The result is deferred: each box is converted to a DetectionBox only as the caller
            // enumerates.
            return res.Select(box => new DetectionBox {
                Location = new BoxLocation { X = box.GetX(), Y = box.GetY() },
                Size = new BoxSize { Width = box.GetWidth(), Height = box.GetHeight() } 
            });
        }
    }

    /// <summary>
    /// Tensorflow-based neural network to detect faces
    /// </summary>
    internal class FaceDetectionModel : DetectorModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="FaceDetectionModel"/> .
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        public FaceDetectionModel(byte[] modelGraph, string modelFile)
            : base(2, modelGraph, modelFile, 480, 480)
        {
            // A single label, so every detection is reported as a face.
            labels = new[] {"face"};
        }
    }

    /// <summary>
    /// Tensorrt-based neural network to detect faces
    /// </summary>
    internal class FaceDetectorNetwork : DetectorBase
    {
        public FaceDetectorNetwork(IntPtr pin, int type, int model)
            : base(AnalyseTools.NeuralNetworks.ModelType.FaceDetector, pin, type, model)
        {
            labels = new[] { "face" };
        }
    }
}
