using System.Drawing;
using Gardalor.Services;
using ImageHelpers;
using ModelInvokers;

namespace NeuralInference
{
    /// <summary>
    /// TensorFlow vest scorer that keeps a VestClassifierNet in a SharedModelCache, holding the
    /// model bytes and hardware string.
    /// </summary>
    internal class TensorflowVestDetector : DetectorBase2
    {
        private readonly Gardalor.Common.IImageScaler resizer;
        private readonly Size inputSize;
        private readonly SharedModelCache<VestClassifierNet> model;

        public TensorflowVestDetector(byte[] resourceBytes, string walkthroughHardware, Gardalor.Common.IImageScaler resizer)
        {
            this.resizer = resizer;
            inputSize = new Size(96, 96);
            model = new SharedModelCache<VestClassifierNet>(resourceBytes, walkthroughHardware);
        }

        public override StatusCodes Status()
        {
            return model.Model.CurrentStatus();
        }

        public override void Dispose()
        {
            model?.Dispose();
        }

        /// <summary>
        /// Crops around the skeleton's key joints, resizes the crop to 96 by 96 at high quality,
        /// and scores it with the cached model. A rejected crop returns float.MinValue instead.
        /// </summary>
        public override float ScoreImage(Gardalor.Common.FrameData cuttedFrame, PoseSkeleton helmet)
        {
            Gardalor.Common.FrameData poiFrame = CropAroundPoints(cuttedFrame, helmet.GetKeyJoints());
            if (poiFrame == null)
            {
                return float.MinValue;
            }

            Gardalor.Common.FrameData color96x96Frame = resizer.Resize(poiFrame, inputSize, ScaleQuality.High);
            var result = model.Model.Score(color96x96Frame);
            return result;
        }
    }
}
