/*
 * TensorRT vest scorer. It crops the frame around the skeleton's key joints with the base helper,
 * resizes the crop to 96 by 96 at high quality, runs it as a one-frame batch through the embedder,
 * and returns the first output value. A failure to build the embedder is recorded as
 * InitializeFail instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ModelInvokers;
using Gardalor.Services;
using ImageHelpers;

namespace NeuralInference
{
    internal class TensorRtVestDetector : DetectorBase2
    {
        private readonly Gardalor.Common.IImageScaler resizer;
        private readonly Size inputSize;
        private readonly SequenceEmbedder<TensorRtVestModel> embedder;
        private readonly StatusCodes status;

        public TensorRtVestDetector(byte[] resourceBytes, ComputeDevice device, Gardalor.Common.IImageScaler resizer)
        {
            this.resizer = resizer;
            // Every crop is resized to this fixed size before scoring, whatever its shape.
            inputSize = new Size(96, 96);
            try
            {
                embedder = new SequenceEmbedder<TensorRtVestModel>(resourceBytes, device);
                status = StatusCodes.Initialized;
            }
            catch (Exception)
            {
                // The embedder is left null; ScoreImage on a usable crop would then throw.
                status = StatusCodes.InitializeFail;
            }
        }

        public override StatusCodes Status()
        {
            return status;
        }

        public override float ScoreImage(Gardalor.Common.FrameData cuttedFrame, PoseSkeleton skeleton)
        {
            Gardalor.Common.FrameData region = CropAroundPoints(cuttedFrame, skeleton.GetKeyJoints());
            if (region == null)
            {
                // Rejected crops return float.MinValue without touching the engine.
                return float.MinValue;
            }

            Gardalor.Common.FrameData resized = resizer.Resize(region, inputSize, ScaleQuality.High);

            // A batch of one yields one output sequence, and its first element is the score.
            var result = embedder.EmbedBatch(new List<Gardalor.Common.FrameData> { resized }).First().First();
            return result;
        }

        public override void Dispose()
        {
            embedder?.Dispose();
        }
    }
}
