/*
 * Holds several shared building blocks that do not call one another. SdkOperationException derives
 * from SdkException, which derives from ConfigurationException. StreamTypeMap keeps one value per
 * member of the StreamTypes enum. DependencyProvider is a static slot for one IObjectSink that
 * must be set before it is read. FrameData describes a raw pixel buffer with its dimensions, row
 * stride and bit depth. ImageSize is an immutable pair of non-negative width and height values.
 */
using System;
using System.Collections.Generic;
using Gardalor.Common;

namespace Gardalor.Common
{
    /// <summary>
    /// Every constructor passes its message and inner exception straight to the base class
    /// unchanged.
    /// </summary>
    public class SdkOperationException : SdkException
    {
        public SdkOperationException()
        { }

        public SdkOperationException(string message)
            : base(message)
        { }

        public SdkOperationException(string message, Exception inner)
            : base(message, inner)
        { }
    }
    public class SdkException : ConfigurationException
    {
        public SdkException()
        { }

        public SdkException(string message)
            : base(message)
        { }

        public SdkException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// The public constructor adds an entry for every StreamTypes member, so GetValue and SetValue
    /// find a key for any defined member. A value cast from an undefined integer makes the
    /// dictionary indexer in GetItem throw KeyNotFoundException.
    /// </summary>
    public class StreamTypeMap<TValue>
    {
        private Dictionary<Gardalor.StreamTypes, TValue> _values = new Dictionary<Gardalor.StreamTypes, TValue>();
        public StreamTypeMap(TValue defaultValue)
        {
            foreach (Gardalor.StreamTypes streamType in Enum.GetValues(typeof(Gardalor.StreamTypes)))
            {
                _values.Add(streamType, defaultValue);
            }
        }

        /// <summary>
        /// Leaves _values as an empty dictionary; Clone replaces it through its object initializer.
        /// </summary>
        private StreamTypeMap() { }

        public TValue GetValue(Gardalor.StreamTypes streamType)
        {
            return GetItem(streamType);
        }

        public void SetValue(Gardalor.StreamTypes streamType, TValue value)
        {
            SetItem(streamType, value);
        }

        /// <summary>
        /// Iterates only this map's keys and reads each one from the other map; maps built by the
        /// public constructor share the same key set. Values are compared with their own Equals, so
        /// reference types compare by reference unless they override it.
        /// </summary>
        public bool ContentEquals(StreamTypeMap<TValue> other)
        {
            foreach (Gardalor.StreamTypes streamType in _values.Keys)
            {
                TValue thisValue = GetItem(streamType);
                TValue otherValue = other.GetItem(streamType);
                if (!thisValue.Equals(otherValue))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The dictionary is copied, so later SetValue calls on either map do not affect the other.
        /// Reference-type values themselves are still shared between the two maps.
        /// </summary>
        public StreamTypeMap<TValue> Clone()
        {
            return new StreamTypeMap<TValue> { _values = new Dictionary<Gardalor.StreamTypes, TValue>(_values) };
        }

        private void SetItem(Gardalor.StreamTypes streamType, TValue value)
        {
            _values[streamType] = value;
        }

        private TValue GetItem(Gardalor.StreamTypes streamType)
        {
            return _values[streamType];
        }
    }
    /// <summary>
    /// SetInstance must run before GetInstance. _isInitialized is tracked separately from
    /// _instance, so setting null still counts as initialized, and GetInstance then returns null.
    /// </summary>
    public static class DependencyProvider
    {
        private static IObjectSink _instance;
        private static bool _isInitialized;
        public static void SetInstance(IObjectSink value)
        {
            _instance = value;
            _isInitialized = true;
        }
        public static IObjectSink GetInstance()
        {
            // Throwing here makes a missing SetInstance call surface at the first read rather than
            // later as a null dereference.
            if (!_isInitialized)
                throw new InvalidOperationException("FieldDependenciesInjectorProvider is not initialized!");
            return _instance;
        }
    }
}

namespace Gardalor.Common
{
    public class FrameData
    {
        readonly int _width;
        readonly int _height;
        readonly byte[] _data;
        /// <summary>
        /// Returned by GetTimestamp.
        /// </summary>
        readonly DateTime _cleanUpDate;
        readonly int _stride;
        readonly int _bitsPerPixel;
        Gardalor.RealTimeFrameProviding.FrameId _frameId;
        public int GetWidth()
        {
            return _width;
        }
        public int GetHeight()
        {
            return _height;
        }
        public byte[] GetPixelData()
        {
            return _data;
        }
        public DateTime GetTimestamp()
        {
            return _cleanUpDate;
        }
        public int GetStride()
        {
            return _stride;
        }
        public int GetBitsPerPixel()
        {
            return _bitsPerPixel;
        }
        public Gardalor.RealTimeFrameProviding.FrameId GetFrameId()
        {
            return _frameId;
        }
        public void SetFrameId(Gardalor.RealTimeFrameProviding.FrameId value)
        {
            _frameId = value;
        }
        /// <summary>
        /// A positive stride is kept as given. Otherwise it is width times whole bytes per pixel: a
        /// 640-pixel-wide 24-bit frame gets 640 * 3 = 1920 bytes per row. Because of integer
        /// division, bit depths below 8 give a stride of zero.
        /// </summary>
        public FrameData(int width, int height, byte[] data, DateTime cleanUpDate, int sizeBit = 24, int stride = 0)
        {
            _width = width;
            _height = height;
            _data = data;
            _cleanUpDate = cleanUpDate;
            _bitsPerPixel = sizeBit;

            if (stride > 0)
                _stride = stride;
            else
                _stride = width * (sizeBit / 8);
        }
        /// <summary>
        /// Allocates a zeroed buffer of width * height * bytes per pixel, for example 4 * 2 * 3 =
        /// 24 bytes for a 4x2 24-bit frame. The buffer size ignores any explicit stride argument.
        /// </summary>
        public FrameData(int width, int height, DateTime cleanUpDate, int sizeBit = 24, int stride = 0) : this(width, height, new byte[width * height * (sizeBit / 8)], cleanUpDate, sizeBit, stride)
        {

        }

        /// <summary>
        /// Copies the pixel bytes into a new array, so the result does not share the buffer. The
        /// frame id is not carried over and stays at its default.
        /// </summary>
        [Obsolete("Performs slow copying, do not use!")]
        public static FrameData Copy(FrameData originalImage)
        {
            byte[] clonedData = new byte[originalImage.GetPixelData().Length];
            Buffer.BlockCopy(originalImage.GetPixelData(), 0, clonedData, 0, originalImage.GetPixelData().Length);
            return new FrameData(originalImage.GetWidth(), originalImage.GetHeight(), clonedData, originalImage.GetTimestamp(), originalImage.GetBitsPerPixel(), originalImage.GetStride());
        }
        /// <summary>
        /// Width and height are zero, the buffer is zero-length and the timestamp is
        /// DateTime.MinValue.
        /// </summary>
        public static FrameData Empty()
        {
            return new FrameData(0, 0, DateTime.MinValue);
        }
    }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class RepeatableFieldAttribute : Attribute
    { }
    public struct ImageSize : IEquatable<ImageSize>
    {
        public readonly int Width;
        public readonly int Height;
        /// <summary>
        /// Compares against the static Empty value, so only 0 by 0 counts as empty; 0 by 5 does
        /// not. default(ImageSize) has both fields at zero and therefore also counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Equals(Empty);
        }
        /// <summary>
        /// Negative dimensions throw; zero is allowed.
        /// </summary>
        public ImageSize(int width, int height)
        {
            if (width < 0)
                throw new ArgumentOutOfRangeException("width");
            if (height < 0)
                throw new ArgumentOutOfRangeException("height");
            Width = width;
            Height = height;
        }
        public override string ToString()
        {
            return string.Format("({0},{1})", Width, Height);
        }
        public bool Equals(ImageSize other)
        {
            return Width == other.Width && Height == other.Height;
        }
        public override bool Equals(object obj)
        {
            if (!(obj is ImageSize))
                return false;
            ImageSize size = (ImageSize)obj;
            return Width == size.Width && Height == size.Height;
        }
        /// <summary>
        /// XOR hashing gives swapped sizes such as (640,480) and (480,640) the same hash code,
        /// though Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return Width.GetHashCode() ^ Height.GetHashCode();
        }
        public static bool operator ==(ImageSize p1, ImageSize p2)
        {
            return p1.Width == p2.Width && p1.Height == p2.Height;
        }
        public static bool operator !=(ImageSize p1, ImageSize p2)
        {
            return p1.Width != p2.Width || p1.Height != p2.Height;
        }
        public static readonly ImageSize Empty = new ImageSize(0, 0);
    }
}
