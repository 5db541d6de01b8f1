/*
 * Holds five image-adjustment values that are fixed when the object is built, plus three settable
 * ones, and answers four yes/no checks against the decoder information it is given. IsActive and
 * IsReady compare the decoder's Width with Contrast and its Height with Brightness. IsAvailable
 * and IsEnabled pass the decoder's own answers through unchanged.
 */
using BufferContracts;

namespace FrameDecoding
{
    /// <summary>
    /// Limits and thresholds of the hardware decoder.
    /// </summary>
    internal class ControllerParams : IImageAdjustments
    {
        private readonly IDecoderInfo m_decoderInfo;

        public double Brightness { get; }

        public double Contrast { get; }

        public double Saturation { get; }

        public double Hue { get; }

        public FrameSize Curve { get; }

        public double Gamma { get; set; }

        public double Sharpness { get; set; }

        public double Denoise { get; set; }

        public ControllerParams(
            double brightness,
            double contrast,
            double saturation,
            double hue,
            FrameSize curve,
            IDecoderInfo decoderInfo)
        {
            Brightness = brightness;
            Contrast = contrast;
            Saturation = saturation;
            Hue = hue;
            Curve = curve;
            m_decoderInfo = decoderInfo;
        }

        /// <summary>
        /// Returns true when the frame is smaller than Curve in either dimension. With Curve
        /// 1920x1080, a 1280x720 frame gives true, 1920x1080 gives false, and 3840x720 gives true
        /// because its height is smaller. An empty size always gives false.
        /// </summary>
        public bool IsSupported(FrameSize frameSize)
        {
            if (frameSize.IsEmpty)
            {
                return false;
            }

            return frameSize.Width < Curve.Width || frameSize.Height < Curve.Height;
        }

        public bool IsAvailable()
        {
            return m_decoderInfo.IsAvailable();
        }

        public bool IsActive()
        {
            return m_decoderInfo.Width > Contrast;
        }

        public bool IsReady()
        {
            return m_decoderInfo.Height > Brightness;
        }

        public bool IsEnabled()
        {
            return m_decoderInfo.IsHardware;
        }
    }
}
