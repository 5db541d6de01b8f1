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
        public Gardalor.Config.RotationModes RotationMode { get; set; }

        public VideoConvertorParameters()
        {
        }

        public VideoConvertorParameters(int scaledWidth, int scaledHeight, IppScaleQuality scalingQuality, McPixelFormats pixelFormat,
            Gardalor.Config.RotationModes rotationMode, int decodingBuffersCount)
        {
            ScaledWidth = scaledWidth;
            ScaledHeight = scaledHeight;
            ScalingQuality = scalingQuality;
            PixelFormat = pixelFormat;
            RotationMode = rotationMode;
            DecodingBuffersCount = decodingBuffersCount;
        }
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
        /// <summary>Frames the subscriber may hold at once (summed over the subscribers of a decoder).</summary>
        public int MaxConcurrentUsedDecodedFrame { get; set; }
        public bool DisableReinitializeDecoder { get; set; }
        /// <summary>Keeps the average rate at DecodingFps instead of only spacing frames by its interval.</summary>
        public bool UseAccurateDecodingFps { get; set; }
        public bool DisablePartlyDecodeForH264AndMpeg4 { get; set; }
        public FrameDecoding.AdditionalDecodingInfo AdditionalDecodingInfo { get; set; }
        public bool IsUseVideoCardDecoding { get; set; }
        public bool ForceUseAltVideoDecoder { get; set; }

        public object Clone()
        {
            return (DecodingSubscriberParams)MemberwiseClone();
        }

        /// <summary>Takes every value of the other parameters (the post-decoding parameters by reference).</summary>
        public void FillValuesFrom(DecodingSubscriberParams other)
        {
            VideoRequiredFramesSkippingMode = other.VideoRequiredFramesSkippingMode;
            DecodingFpsLimitOnlyForMjpeg = other.DecodingFpsLimitOnlyForMjpeg;
            VideoRequiredType = other.VideoRequiredType;
            PostDecodingParameters = other.PostDecodingParameters;
            UsingHardwareAcceleration = other.UsingHardwareAcceleration;
            DecodingFps = other.DecodingFps;
            MaxConcurrentUsedDecodedFrame = other.MaxConcurrentUsedDecodedFrame;
            DisableReinitializeDecoder = other.DisableReinitializeDecoder;
            UseAccurateDecodingFps = other.UseAccurateDecodingFps;
            DisablePartlyDecodeForH264AndMpeg4 = other.DisablePartlyDecodeForH264AndMpeg4;
            AdditionalDecodingInfo = other.AdditionalDecodingInfo;
            IsUseVideoCardDecoding = other.IsUseVideoCardDecoding;
            ForceUseAltVideoDecoder = other.ForceUseAltVideoDecoder;
        }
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
