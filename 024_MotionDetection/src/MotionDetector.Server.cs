/*
 * Runs per-frame motion detection by handing frame buffers to a native library through P/Invoke
 * and turning its per-zone output into region results. MotionDetectionFilter drives each frame:
 * UpdateFrame refreshes the RGB and luma buffers, rebuilds the native detector and reloads zone
 * masks when the size changes or time fails to advance, then pushes a config holding pinned buffer
 * pointers. DetectRegions then reads the detections and pulls at most one region per reported
 * zone. NativeDetector owns the native handle and turns return codes into bools or exceptions,
 * while NativeMethods holds the raw imports. When several zones yield results, ComponentMerger
 * unions touching regions into one label map, and the plugin descriptor registers the filter type
 * with the host.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections.Generic;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
using PluginTools;

namespace MotionDetection
{
    static class ComponentMerger
    {
        /// <summary>
        /// Builds one result from several by pooling all region segments, fusing any whose bounding
        /// boxes overlap or touch, and writing a label grid where each pixel holds the 1-based
        /// index of its fused region and 0 means no region.
        /// </summary>
        public unsafe static DetectionResult MergeRegions(List<DetectionResult> results, System.Drawing.Size size)
        {
            // Only the first RegionCount() entries of each result's Regions list are taken.
            var elements = new List<RegionSegment>();
            foreach (DetectionResult result in results)
            {
                int elementCount = result.RegionCount();
                List<RegionSegment> refElements = result.Regions;
                for (int j = 0; j < elementCount; j++)
                {
                    elements.Add(refElements[j]);
                }
            }
            // Repeats full passes until one pass makes no merge. The test accepts boxes that
            // overlap or sit one pixel apart, diagonals included: a segment spanning x 0..4 fuses
            // with one starting at x 5 (4+1 >= 5) but not with one starting at x 6.
            bool repeat;
            do
            {
                repeat = false;
                for (int j = elements.Count - 1; j > 0; j--)
                {
                    for (int k = 0; k < j; k++)
                    {
                        var element1 = elements[j];
                        var element2 = elements[k];
                        if (
                            element2.GetRight() + 1 >= element1.GetLeft() &&
                            element2.GetLeft() - 1 <= element1.GetRight() &&
                            element2.GetBottom() + 1 >= element1.GetTop() &&
                            element2.GetTop() - 1 <= element1.GetBottom())
                        {
                            element2.AddPixels(element1.PixelsX, element1.PixelsY);
                            // element1 is folded into element2 and dropped, so the inner loop must
                            // break because index j no longer names it. Setting repeat forces
                            // another pass, since the grown box may now reach segments that were
                            // already checked.
                            elements.Remove(element1);
                            repeat = true;
                            break;
                        }
                    }
                }
            } while (repeat);
            int cols = size.Width;
            // The grid is [rows, columns], so pixel (x, y) sits at flat offset y*cols+x in the
            // pinned block; with width 640, pixel (10, 2) is at 1290.
            var merged = new short[size.Height, cols];
            fixed (short* pMerged = &merged[0, 0])
            {
                for (var i = 0; i < elements.Count; i++)
                {
                    var element = elements[i];
                    int count = element.GetArea();
                    var x = element.PixelsX;
                    var y = element.PixelsY;
                    for (int j = 0; j < count; j++)
                    {
                        // Labels start at 1 so that 0 keeps meaning no motion; where two regions
                        // claim a pixel, the later index wins.
                        pMerged[(y[j] * cols) + x[j]] = (short)(i + 1);
                    }
                }
            }
            return new DetectionResult(merged, elements);
        }
    }
    partial class NativeDetector : IDisposable
    {
        /// <summary>
        /// Passed by reference to every native call so the native side can set or replace it; while
        /// it is zero, Release skips the destroy call.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;

        /// <summary>
        /// Loads the native library as soon as a detector object is made.
        /// </summary>
        public NativeDetector()
        {
            Initialize();
        }

        public void Dispose()
        {
            Release();
        }

        public void SetConfig(ref DetectorConfig config)
        {
            NativeMethods.SetConfig(ref handle, ref config);
        }

        public void ReadDetections(ref FrameInfo info)
        {

            // Only EV_MD_ERROR_FORMAT raises; any other code returns normally, leaving info with
            // whatever the native call wrote.
            if (NativeMethods.ReadDetections(ref handle, ref info) == Gardalor.Analysis.MDErrorCode.EV_MD_ERROR_FORMAT)
            {
                throw new ApplicationException();
            }
        }

        /// <summary>
        /// True only for EV_MD_ERROR_SUCCESS; the native call advances the cursor in place.
        /// </summary>
        public bool TryGetNextRegion(ref RegionCursor cursor)
        {
            return (NativeMethods.GetNextRegion(ref handle, ref cursor) == Gardalor.Analysis.MDErrorCode.EV_MD_ERROR_SUCCESS);
        }

        public bool TryGetRegionBounds(ref RegionBounds bounds)
        {
            return (NativeMethods.GetRegionBounds(ref handle, ref bounds) == Gardalor.Analysis.MDErrorCode.EV_MD_ERROR_SUCCESS);
        }

        /// <summary>
        /// Pins both arrays for the length of the native call so it can read colors and write
        /// results. Each array must be non-empty, since taking the address of element 0 throws
        /// otherwise, and the caller must size them for the current frame.
        /// </summary>
        public unsafe void DetectMotion(byte[] colors, int[] results)
        {
            fixed (byte* pColors = &colors[0])
            {
                fixed (int* pResults = &results[0])
                {
                    NativeMethods.DetectMotion(ref handle, pColors, pResults);
                }
            }
        }

        /// <summary>
        /// The bare catch rethrows with the original exception and stack left intact.
        /// </summary>
        private static void Initialize()
        {
            try
            {
                NativeMethods.InitializeLibrary();
            }
            catch
            {
                throw;
            }
        }

        private void Release()
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }
            NativeMethods.DestroyDetector(ref handle);
        }
    }
    public partial class MotionDetectionFilter : VideoFilterBase
    {
        private readonly NativeDetector detector;
        private VideoFrame frame;
        private DetectorConfig config;
        private FrameInfo frameInfo;
        private RegionBounds regionBounds;
        private RegionCursor regionCursor;
        /// <summary>
        /// Starts at DateTime.MinValue; UpdateFrame compares each frame's time against it to decide
        /// when to reset the detector.
        /// </summary>
        private DateTime lastTimestamp;
        private int width;
        private int height;
        private int pixelCount;
        /// <summary>
        /// Holds the luma of the previous frame when the config is sent, because UpdateFrame copies
        /// the current luma into it only after SetConfig.
        /// </summary>
        private byte[] motionBuffer;
        private byte[] lumaBuffer;
        private byte[] rgbBuffer;
        private int stride;

        /// <summary>
        /// Sets the starting flags and a default sensitivity of 5.0. Width and height start at 0,
        /// so the first frame always triggers a full reset in UpdateFrame.
        /// </summary>
        public MotionDetectionFilter()
        {
            detector = new NativeDetector();
            config = new DetectorConfig();
            p0jJ7KPkIhP = true;
            QH5J7DwQUQI = false;
            KepJ7ze0k46 = false;
            Sensitivity = 5.0d;
            hPTJ7n1Olu1 = false;
            lastTimestamp = DateTime.MinValue;
        }

        /// <summary>
        /// Frees the native detector when the filter is collected, through NativeDetector.Release.
        /// </summary>
        ~MotionDetectionFilter()
        {
            detector.Dispose();
        }

        public override DetectionResult DetectRegions(VideoFrame a)
        {
            // With no zones, the method returns null before any native work is done.
            if (ZoneCount() == 0)
            {
                return null;
            }
            frame = a;
            var size = new Size(frame.GetWidth(), frame.GetHeight());
            // Must run before ReadDetections so that the native side reads this frame's buffers.
            UpdateFrame();
            detector.ReadDetections(ref frameInfo);
            // These flags are read back from the detector and fed into the config on the next
            // UpdateFrame call.
            hPTJ7n1Olu1 = frameInfo.IOWJ4ELxyqF != 0;
            KepJ7ze0k46 = frameInfo.mZeJ4ueq4Hd != 0;

            var results = new List<DetectionResult>();
            // The count comes from the native frame info and also indexes Zones. A zone adds a
            // result only when the cursor call succeeds, so results may hold fewer entries than
            // the count.
            for (int i = 0; i < frameInfo.iRbJ4BHpJlH; i++)
            {
                Zones[i].SetFrameSize(frame.GetWidth(), frame.GetHeight());
                if (detector.TryGetNextRegion(ref regionCursor))
                {
                    var result = ReadRegionResult();
                    results.Add(result);
                }
            }
            if (ZoneCount() == 0 || results.Count == 0)
            {
                return null;
            }
            // A single result is returned as is, skipping the merge and its label grid.
            if (results.Count == 1)
            {
                return results[0];
            }
            return ComponentMerger.MergeRegions(results, size);
        }

        public override void tAU510bquV0(byte[] colors, int[] results)
        {
            detector.DetectMotion(colors, results);
        }

        /// <summary>
        /// Fetches a per-pixel motion map for the current frame. Each pixel gets 3 color bytes and
        /// one int flag, so a 640x480 frame gives 307200 pixels and a 921600-byte color array;
        /// nonzero ints become true.
        /// </summary>
        public override unsafe MotionResult tAU510bquV0()
        {
            int width = frame.GetWidth(), height = frame.GetHeight();
            int size = width * height;
            var colors = new byte[3 * size];
            var results = new int[size];
            tAU510bquV0(colors, results);
            var flags = new bool[size];
            for (int i = 0; i < size; i++)
            {
                flags[i] = results[i] != 0;
            }
            return CreateResult(width, height, colors, flags);
        }

        /// <summary>
        /// Clears the native zone list, then sends each zone's mask and sizes as a NativeFrame.
        /// </summary>
        protected override unsafe void LoadZones()
        {
            detector.ClearRegions();
            foreach (ImagePlane parameters in Zones)
            {
                var parametersStorage = new NativeFrame();
                var mask = parameters.GetMask();
                // The mask pointer stays pinned only while AddRegion runs inside this block.
                fixed (byte* pMatrix = &mask[0, 0])
                {
                    parametersStorage.q7MJ4590QnA = pMatrix;
                    parametersStorage.bcAJ4e9dUnx = parameters.GetMaskColumns();
                    parametersStorage.RaLJ4Aep11n = parameters.GetMaskRows();
                    parametersStorage.Yw8J40Tk4r8 = parameters.GetFrameWidth();
                    parametersStorage.zofJ4FeeaFj = parameters.GetFrameHeight();
                    parametersStorage.LgjJ4ie8Pip = parameters.GetMinPixels();
                    
                    detector.AddRegion(ref parametersStorage);
                }
            }
        }

        /// <summary>
        /// Wraps raw colors as a 24-bit image with rows packed at exactly sizeX*3 bytes and stamps
        /// it with the current clock, not the frame time.
        /// </summary>
        private static MotionResult CreateResult(int sizeX, int sizeY, byte[] colors,
            bool[] moveFlags)
        {
            var image = new FrameData(
                        sizeX,
                        sizeY,
                        colors,
                        System.DateTime.Now,
                        24,
                        sizeX * 3);
            return new MotionResult()
            {
                zYQJhn4i6NE = image,
                BPvJhw1Yua6 = moveFlags,
            };
        }

        /// <summary>
        /// Refreshes buffers and pushes the native config for the current frame. A full reset
        /// happens when the frame size changes or its timestamp is not newer than the last one;
        /// otherwise only the per-frame fields are updated.
        /// </summary>
        private unsafe void UpdateFrame()
        {
            rgbBuffer = frame.GetRgb();
            // Uses the frame's own luma when present, otherwise derives it from the RGB buffer.
            lumaBuffer = frame.GetLuma() ?? FrameUtils.ToLuma(rgbBuffer, frame.GetWidth(), frame.GetHeight());
            if (frame.GetWidth() != width || frame.GetHeight() != height ||
                ((TimestampedFrame)frame).GetTime() <= lastTimestamp)
            {
                detector.Recreate();
                LoadZones();
                width = frame.GetWidth();
                height = frame.GetHeight();
                pixelCount = width * height;
                stride = ImageMath.GetStride(width, 24);
                config.hjZJ4JnCVm4 = width;
                config.bKAJ4dq6Z4j = height;
                config.bG3J4PLi6vs = stride;
                config.l8sJ4TaXPhZ = Sensitivity;
                config.o7RJ4QOtojv = KepJ7ze0k46 ? 1 : 0;
                config.pQMJ4k0Yj14 = bVdJ4YxVXI5 ? 1 : 0;
                config.knWJ493gc1N = 0;
                config.vcpJ4GEtheh = 0;
                config.bD0J4qQfE1J = QH5J7DwQUQI ? 1 : 0;
                config.gICJ4aAATmI = hPTJ7n1Olu1 ? 1 : 0;
                config.eW8J4xd8EXM = 0;
                motionBuffer = new byte[pixelCount];
                // Seeds the motion buffer with the current luma, so the first comparison after a
                // reset is against the frame itself.
                Buffer.BlockCopy(lumaBuffer, 0, motionBuffer, 0, pixelCount);
                detector.SetFlagEnabled(false);
            }
            lastTimestamp = ((TimestampedFrame)frame).GetTime();
            // Sent to the native side as a Windows FILETIME value.
            config.xUQJ4ouau2j = lastTimestamp.ToFileTime();
            config.gICJ4aAATmI = hPTJ7n1Olu1 ? 1 : 0;
            config.o7RJ4QOtojv = KepJ7ze0k46 ? 1 : 0;
            config.DaVJ4fT5K2B = V5U3zdb4a6c ? 1 : 0;
            config.RloJ4mIko7N = ((TimestampedFrame)frame).Ang5tzCah8g() ? 0 : 1;
            // All three buffers are pinned only for the SetConfig call; the pointers stored in
            // config are used there.
            fixed (byte* pMd = &motionBuffer[0])
            {
                fixed (byte* pRgb = &rgbBuffer[0])
                {
                    fixed (byte* pY = &lumaBuffer[0])
                    {
                        config.YY9J4WXtGsQ = pRgb;
                        config.nGRJ4Osr9TE = pY;
                        config.zS3J4vMbrgb = pMd;
                        config.HbVJ4lQ0kqQ = lumaBuffer.Length;
                        detector.SetConfig(ref config);
                    }
                }
            }
            // Saves this frame's luma so the next call hands it to the native side as the previous
            // frame.
            Buffer.BlockCopy(lumaBuffer, 0, motionBuffer, 0, pixelCount);
        }
    }
    /// <summary>
    /// Each wrapper calls one cdecl export of the "MotionDetector" library, and its catch block
    /// rethrows the exception unchanged.
    /// </summary>
    static class NativeMethods
    {
        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern Gardalor.Analysis.MDErrorCode h16();
        public static Gardalor.Analysis.MDErrorCode InitializeLibrary()
        {
            try
            {
                return h16();
            }
            catch
            {
                throw;
            }
        }
        
        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern Gardalor.Analysis.MDErrorCode h15(ref IntPtr d);
        public static Gardalor.Analysis.MDErrorCode CreateDetector(ref IntPtr pointer)
        {
            try
            {
                return h15(ref pointer);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern void h14(ref IntPtr d);
        public static void DestroyDetector(ref IntPtr pointer)
        {
            try
            {
                h14(ref pointer);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector",  CallingConvention = CallingConvention.Cdecl)]
        static extern void h13(ref IntPtr d, ref DetectorConfig a);
        public static void SetConfig(ref IntPtr pointer, ref DetectorConfig a)
        {
            try
            {
                h13(ref pointer, ref a);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern void h12(ref IntPtr d, ref NativeFrame a);
        public static void SetFrameData(ref IntPtr pointer, ref NativeFrame a)
        {
            try
            {
                h12(ref pointer, ref a);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern void h11(ref IntPtr d);
        public static void ResetState(ref IntPtr pointer)
        {
            try
            {
                h11(ref pointer);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector",  CallingConvention = CallingConvention.Cdecl)]
        static extern Gardalor.Analysis.MDErrorCode h17(ref IntPtr d, ref FrameInfo a);
        public static Gardalor.Analysis.MDErrorCode ReadDetections(ref IntPtr pointer, ref FrameInfo a)
        {
            try
            {
                return h17(ref pointer, ref a);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector",  CallingConvention = CallingConvention.Cdecl)]
        static extern Gardalor.Analysis.MDErrorCode h18(ref IntPtr d, ref RegionBounds a);
        public static Gardalor.Analysis.MDErrorCode GetRegionBounds(ref IntPtr pointer, ref RegionBounds a)
        {
            try
            {
               return h18(ref pointer, ref a);
            }
            catch 
            {
                throw;
            }
        }
        
        [DllImport("MotionDetector",  CallingConvention = CallingConvention.Cdecl)]
        static extern Gardalor.Analysis.MDErrorCode h19(ref IntPtr d, ref RegionCursor a);
        public static Gardalor.Analysis.MDErrorCode GetNextRegion(ref IntPtr pointer, ref RegionCursor a)
        {
            try
            {
                return h19(ref pointer, ref a);
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other imports, this one takes a raw data pointer rather than a reference to
        /// the detector handle.
        /// </summary>
        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern void h20(IntPtr workObjectData, IntPtr colors, int asyncProcessing);
        public static void ProcessFrame(IntPtr workObjectData, IntPtr colors, int asyncProcessing)
        {
            try
            {
                h20(workObjectData, colors, asyncProcessing);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern unsafe void h33(ref IntPtr d, byte* colors, int* results);
        public static unsafe void DetectMotion(ref IntPtr pointer, byte* colors, int* detected)
        {
            try
            {
                h33(ref pointer, colors, detected);
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// By default the bool is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern void h35(ref IntPtr d, bool flag);
        public static void SetFlagEnabled(ref IntPtr pointer, bool flag)
        {
            try
            {
                h35(ref pointer, flag);
            }
            catch 
            {
                throw;
            }
        }

        [DllImport("MotionDetector", CallingConvention = CallingConvention.Cdecl)]
        static extern void h34(ref IntPtr d, int w, int h);
        public static void SetFrameSize(ref IntPtr pointer, int width, int height)
        {
            try
            {
                h34(ref pointer, width, height);
            }
            catch 
            {
                throw;
            }
        }
    }
    /// <summary>
    /// The attribute and the Id property carry the same GUID, so both identify the plugin the same
    /// way.
    /// </summary>
    [Guid("45F357F5-E3A3-4B23-A891-6D78BC327ED1")]
    internal sealed class MotionDetectorPlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("45F357F5-E3A3-4B23-A891-6D78BC327ED1");
        public string Name => "MotionDetector.Server";
        public string Manufacturer => "Example Imaging Ltd";
        /// <summary>
        /// The host receives only the filter type and creates instances itself.
        /// </summary>
        public void Initialize(IPluginRegistrar host)
        {
            host.RegisterVideoFilterType(typeof(MotionDetectionFilter));
        }

    }
}
