using System;
using System.Runtime.InteropServices;

namespace Analysis.Bricks
{
    /// <summary>
    /// A picture handed to native code; a managed buffer stays pinned until Dispose.
    /// </summary>
    public class SafeImage : SafeData<Image>
    {
        private GCHandle _pin;

        public unsafe SafeImage(byte[] data, int width, int height, int stride)
        {
            _pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            Target = new Image { Data = (byte*)_pin.AddrOfPinnedObject(), width = width, height = height, stride = stride };
        }

        public unsafe SafeImage(byte[] data, int width, int height, int stride, ulong time) : this(data, width, height, stride)
        {
            var image = Target;
            image.time = time;
            Target = image;
        }

        public unsafe SafeImage(IntPtr data, int width, int height, int stride)
        {
            Target = new Image { Data = (byte*)data, width = width, height = height, stride = stride };
        }

        public SafeImage(Image target) : base(target)
        {
        }

        public int Width { get { return Target.width; } }
        public int Height { get { return Target.height; } }
        public int Stride { get { return Target.stride; } }

        public override void Dispose()
        {
            if (_pin.IsAllocated)
                _pin.Free();
        }
    }

    /// <summary>
    /// A one-byte-per-pixel mask, pinned like SafeImage.
    /// </summary>
    public class SafeMask : SafeData<Mask>
    {
        private GCHandle _pin;

        public unsafe SafeMask(byte[] data, int width, int height)
        {
            _pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            Target = new Mask { data = (byte*)_pin.AddrOfPinnedObject(), width = width, height = height };
        }

        public SafeMask(Mask target) : base(target)
        {
        }

        public override void Dispose()
        {
            if (_pin.IsAllocated)
                _pin.Free();
        }
    }

    public class SafeFloatImage : SafeData<FloatImage>
    {
        private GCHandle _pin;

        public unsafe SafeFloatImage(float[] data, int width, int height)
        {
            _pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            Target = new FloatImage { Data = (float*)_pin.AddrOfPinnedObject(), Width = width, Height = height };
        }

        public SafeFloatImage(FloatImage target) : base(target)
        {
        }

        public override void Dispose()
        {
            if (_pin.IsAllocated)
                _pin.Free();
        }
    }

    public class SafeContour : SafeData<Contour>
    {
        public SafeContour(Contour target) : base(target)
        {
        }

        public int Count { get { return Target.Count; } }
        public float Area { get { return Target.Area; } }
        public float Length { get { return Target.Length; } }

        public unsafe RelPoint this[int i]
        {
            get
            {
                if (i < 0 || i >= Target.Count) throw new IndexOutOfRangeException();
                return Target.Nodes[i];
            }
        }
    }

    /// <summary>
    /// Relative points, pinned until Dispose.
    /// </summary>
    public class SafePointArray : SafeData<PointArray>
    {
        private GCHandle _pin;

        public unsafe SafePointArray(RelPoint[] points)
        {
            _pin = GCHandle.Alloc(points, GCHandleType.Pinned);
            Target = new PointArray { PointsCount = points.Length, Points = (RelPoint*)_pin.AddrOfPinnedObject() };
        }

        public override void Dispose()
        {
            if (_pin.IsAllocated)
                _pin.Free();
        }
    }

    public class SafeKMeanData : SafeData<KMeanData>
    {
        public SafeKMeanData(SafeImage image, SafePointArray skeletonNodes)
        {
            Target = new KMeanData { Frame = image.Target, SkeletonNodes = skeletonNodes.Target };
        }
    }

    public class SafeKMeanResult : SafeData<KMeanResult>
    {
        internal SafeKMeanResult(KMeanResult target) : base(target)
        {
        }

        public int ColorCount { get { return Target.ColorCount; } }

        public unsafe ClusterColor this[int i]
        {
            get
            {
                if (i < 0 || i >= Target.ColorCount) throw new IndexOutOfRangeException();
                return Target.Colors[i];
            }
        }
    }

    /// <summary>
    /// Classifier input: the picture and the work area (relative rectangles; none means the whole picture).
    /// </summary>
    public class SafeClassificationData : SafeData<ClassificationData>
    {
        private GCHandle _pin;

        public unsafe SafeClassificationData(SafeImage image, RelRect[] workArea)
        {
            _pin = GCHandle.Alloc(workArea, GCHandleType.Pinned);
            Target = new ClassificationData
            {
                Frame = image.Target,
                IsFullImageWorkArea = (byte)(workArea.Length == 0 ? 1 : 0),
                WorkArea = new RectArray { RectsCount = workArea.Length, Rects = (RelRect*)_pin.AddrOfPinnedObject() }
            };
        }

        public override void Dispose()
        {
            if (_pin.IsAllocated)
                _pin.Free();
        }
    }
}
