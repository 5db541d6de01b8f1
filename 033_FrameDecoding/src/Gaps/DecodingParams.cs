using System;

namespace BufferContracts
{
    /// <summary>Marks a factory of decoders or decoding servers.</summary>
    public interface IDecodingFactory
    {
    }
}

namespace Gardalor.DecodingSystem
{
    /// <summary>Conversion applied to decoded pictures: output size, pixel format and scaling quality.</summary>
    [Serializable]
    public class VideoConvertorParameters
    {
        public int ScaledWidth { get; set; }
        public int ScaledHeight { get; set; }
        public McPixelFormats PixelFormat { get; set; } = McPixelFormats.BGR;
        public IppScaleQuality ScalingQuality { get; set; } = IppScaleQuality.IPPI_INTER_CUBIC;
        public int DecodingBuffersCount { get; set; } = 1;
    }
}

namespace Gardalor
{
    /// <summary>What a decoding subscriber asks of the decoder.</summary>
    [Serializable]
    public class DecodingSubscriberParams
    {
        public VideoRequiredFramesSkippingModes VideoRequiredFramesSkippingMode { get; set; } = VideoRequiredFramesSkippingModes.Auto;
        /// <summary>DecodingFps limits MJPEG streams only.</summary>
        public bool DecodingFpsLimitOnlyForMjpeg { get; set; }
        public VideoRequiredTypes VideoRequiredType { get; set; } = VideoRequiredTypes.ImageBgrBuffer;
        public DecodingSystem.VideoConvertorParameters PostDecodingParameters { get; set; }
        public bool UsingHardwareAcceleration { get; set; }
        public double DecodingFps { get; set; }
    }
}

namespace Gardalor
{
    /// <summary>Which frames a subscriber lets the decoder skip when decoding falls behind.</summary>
    public enum VideoRequiredFramesSkippingModes
    {
        Auto,
        Dependent,
        OnLowFps,
        DynamicallyOnLowFps,
        OnlyKeyFrames
    }
}

namespace Gardalor.DirectView.Base
{
    /// <summary>A picture held in video memory (DXVA).</summary>
    public interface IDirectViewDeviceBuffer : IDisposable
    {
    }

    /// <summary>The window a GPU decoder presents to.</summary>
    public interface IDirectViewWindow
    {
    }

    /// <summary>The GPU device a decoder runs on.</summary>
    public interface IDirectViewDevice
    {
    }
}

namespace Gardalor.DirectView.Decoder
{
    /// <summary>Extension services a decoder may offer beside decoding.</summary>
    public interface IDecoderExtension
    {
    }
}
