// Stand-in for the face-recognition SDK (its engine, detector, embedder and face index), which
// can't be had. Same conventions as the neural-inference stand-in (stubs/ModelWrappers): a "face"
// is a region outlined in one marker colour (saturated red) in the picture; its index (embedding)
// is an 8-bin-per-channel colour histogram of the pixels inside the outline, unit length; two
// faces are as similar as the cosine of their indexes. A photo with no outline is one face.
// No age, gender, emotion or quality estimates. The visitor report is counted by 017's
// VisitorReportBuilder over the archive, with this engine's indexes and threshold.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ArchiveQueries;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using FaceRecognition.Settings;
using FaceStorage;
using Gardalor.Analysis.PlatformExtensions;
using ModelInvokers;

namespace FaceSdk
{
    public sealed class FaceSdkEngine : IFaceRecognitionEngine
    {
        private readonly MemoryFaceIndex _index = new MemoryFaceIndex();
        private readonly HistogramIndexMapper _mapper = new HistogramIndexMapper();
        private readonly ImmediateFaceDebugger _debugger = new ImmediateFaceDebugger();
        private MarkerFaceProcessor _processor;

        public FaceSdkEngine(Guid sessionId, int capacity)
        {
            SessionId = sessionId;
            ThreadCount = capacity;
        }

        public int ThreadCount { get; }

        public Guid SessionId { get; }

        public void Initialize(Guid brickId, string brickName, FaceSettings settings, EngineOptions options)
        {
            _processor = new MarkerFaceProcessor(_index);
        }

        public IFaceIndex GetFaceIndex() => _index;

        public IFaceIndexMapper GetIndexMapper() => _mapper;

        public IFaceProcessor GetCommandContext() => _processor;

        public IFaceDebugger GetStorageContext() => _debugger;

        public IVisitorReportBuilder CreateReportBuilder(Gardalor.Common.IArchiveService archiveReader, IFaceIndexMapper indexMapper, IFaceIndex faceIndex) =>
            new VisitorReportBuilder(archiveReader, indexMapper, faceIndex, GetSourceImage().Threshold / 100);

        /// <summary>
        /// The SDK's default channel settings: unknown-face threshold 85 %, as 019's default
        /// complete settings.
        /// </summary>
        public ChannelSettings GetSourceImage() => new ChannelSettings { Threshold = 85 };

        public void Dispose()
        {
            _processor?.Dispose();
        }
    }

    /// <summary>
    /// Finds the marker-outlined faces of a frame and indexes them.
    /// </summary>
    public sealed class MarkerFaceProcessor : IFaceProcessor
    {
        private readonly IFaceIndex _index;

        public MarkerFaceProcessor(IFaceIndex index)
        {
            _index = index;
        }

        public List<ProcessedIndex> FindMatchingIndexes(FaceTemplate template)
        {
            return Faces.Find(template.Data, template.Width, template.Height, template.Stride, false)
                .Select(f => new ProcessedIndex(new FaceEngineIndex(Faces.ToBytes(f.Item2)), f.Item1, template.GetTimestamp()))
                .ToList();
        }

        public FindFaceDataCommandResult FindFaceData(FacePattern pattern)
        {
            var photo = pattern.CompressedPhoto ?? pattern.CompressedFrame;
            if (photo?.Data == null)
                return new FindFaceDataCommandResult(FaceData.GetEmptyFaceData(), true, false, "No photo");
            using (var ms = new MemoryStream(photo.Data))
            using (var image = new Bitmap(ms))
            using (var bgr = image.Clone(new Rectangle(0, 0, image.Width, image.Height), PixelFormat.Format24bppRgb))
            {
                var bits = bgr.LockBits(new Rectangle(0, 0, bgr.Width, bgr.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                var data = new byte[bits.Stride * bgr.Height];
                Marshal.Copy(bits.Scan0, data, 0, data.Length);
                bgr.UnlockBits(bits);
                var face = Faces.Find(data, bgr.Width, bgr.Height, bits.Stride, true).First();
                return new FindFaceDataCommandResult(new FaceData(face.Item1, null, Faces.ToBytes(face.Item2)));
            }
        }

        /// <summary>
        /// The threshold is in percent (the command's minimum similarity, or the channel's
        /// unknown-face threshold).
        /// </summary>
        public FindSimilarRecordsCommandResult FindSimilarRecords(IReadOnlyList<FaceCompressedIndex> indexes, float threshold, IFaceIndex faceIndex)
        {
            var similar = new HashSet<Guid>();
            foreach (var index in indexes.Where(i => i.Bytes != null))
                foreach (var id in faceIndex.FindMatches(new FaceEngineIndex(index.Bytes), threshold / 100f))
                    similar.Add(id);
            return new FindSimilarRecordsCommandResult(similar, false, false, null);
        }

        public StatusCodes GetStatus() => StatusCodes.Initialized;

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The faces of a picture (24-bit, B G R): marker outlines and the histogram inside each.
    /// </summary>
    internal static class Faces
    {
        private const int Bins = 8;

        private static bool IsMarker(byte[] d, int i) => d[i + 2] > 180 && d[i + 1] < 80 && d[i] < 80;

        /// <summary>
        /// Each outline's box (frame fractions) and the histogram of its non-marker pixels; with
        /// wholeIfNone, a picture without outlines is one face.
        /// </summary>
        public static List<Tuple<System.Windows.Rect, float[]>> Find(byte[] data, int width, int height, int stride, bool wholeIfNone)
        {
            var result = new List<Tuple<System.Windows.Rect, float[]>>();
            var seen = new bool[width * height];
            var stack = new Stack<int>();
            for (var y = 0; y < height; y++)
                for (var x = 0; x < width; x++)
                {
                    if (seen[y * width + x] || !IsMarker(data, y * stride + x * 3))
                        continue;
                    int x0 = x, x1 = x, y0 = y, y1 = y, count = 0;
                    stack.Push(y * width + x);
                    seen[y * width + x] = true;
                    while (stack.Count > 0)
                    {
                        var p = stack.Pop();
                        int px = p % width, py = p / width;
                        count++;
                        x0 = Math.Min(x0, px); x1 = Math.Max(x1, px); y0 = Math.Min(y0, py); y1 = Math.Max(y1, py);
                        foreach (var q in new[] { p - 1, p + 1, p - width, p + width })
                        {
                            if (q < 0 || q >= seen.Length || seen[q] || (Math.Abs(q % width - px) > 1))
                                continue;
                            if (IsMarker(data, (q / width) * stride + (q % width) * 3))
                            {
                                seen[q] = true;
                                stack.Push(q);
                            }
                        }
                    }
                    if (count < 8 || x1 - x0 < 3 || y1 - y0 < 3)
                        continue;
                    result.Add(Tuple.Create(new System.Windows.Rect((double)x0 / width, (double)y0 / height, (double)(x1 - x0 + 1) / width, (double)(y1 - y0 + 1) / height),
                        Histogram(data, stride, x0, y0, x1, y1)));
                }
            if (result.Count == 0 && wholeIfNone)
                result.Add(Tuple.Create(new System.Windows.Rect(0, 0, 1, 1), Histogram(data, stride, 0, 0, width - 1, height - 1)));
            return result;
        }

        private static float[] Histogram(byte[] data, int stride, int x0, int y0, int x1, int y1)
        {
            var h = new float[Bins * 3];
            for (var y = y0; y <= y1; y++)
                for (var x = x0; x <= x1; x++)
                {
                    var i = y * stride + x * 3;
                    if (IsMarker(data, i))
                        continue;
                    h[data[i] * Bins / 256]++;
                    h[Bins + data[i + 1] * Bins / 256]++;
                    h[2 * Bins + data[i + 2] * Bins / 256]++;
                }
            var norm = Math.Sqrt(h.Sum(v => (double)v * v));
            return norm > 0 ? h.Select(v => (float)(v / norm)).ToArray() : h;
        }

        public static byte[] ToBytes(float[] vector)
        {
            var bytes = new byte[vector.Length * 4];
            Buffer.BlockCopy(vector, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static float[] ToVector(byte[] bytes)
        {
            var vector = new float[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, vector, 0, vector.Length * 4);
            return vector;
        }

        public static double Cosine(byte[] a, byte[] b)
        {
            var x = ToVector(a);
            var y = ToVector(b);
            if (x.Length != y.Length || x.Length == 0)
                return 0;
            double dot = 0, nx = 0, ny = 0;
            for (var i = 0; i < x.Length; i++)
            {
                dot += x[i] * y[i];
                nx += x[i] * x[i];
                ny += y[i] * y[i];
            }
            return nx > 0 && ny > 0 ? dot / Math.Sqrt(nx * ny) : 0;
        }
    }

    /// <summary>
    /// The faces of the database by record, each with its indexes.
    /// </summary>
    public sealed class MemoryFaceIndex : IFaceIndex
    {
        private readonly Dictionary<Guid, List<byte[]>> _faces = new Dictionary<Guid, List<byte[]>>();

        public void Add(FaceEngineIndex index, Guid faceId)
        {
            lock (_faces)
            {
                if (!_faces.TryGetValue(faceId, out var list))
                    _faces[faceId] = list = new List<byte[]>();
                list.Add(index.Data);
            }
        }

        public void Remove(Guid faceId)
        {
            lock (_faces)
                _faces.Remove(faceId);
        }

        public bool TryFindMatch(FaceEngineIndex index, float requiredDentity, out Guid faceId, out double sameness)
        {
            faceId = Guid.Empty;
            sameness = double.MinValue;
            lock (_faces)
                foreach (var face in _faces)
                    foreach (var data in face.Value)
                    {
                        var s = Faces.Cosine(index.Data, data);
                        if (s > sameness)
                        {
                            sameness = s;
                            faceId = face.Key;
                        }
                    }
            if (sameness >= requiredDentity)
                return true;
            faceId = Guid.Empty;
            return false;
        }

        public bool TryCompare(byte[] first, byte[] second, double requiredSameness, out double sameness)
        {
            sameness = first == null || second == null ? 0 : Faces.Cosine(first, second);
            return sameness >= requiredSameness;
        }

        public bool TryCompareFeatures(FaceEngineIndex first, FaceEngineIndex second, double requiredSameness, out double sameness)
        {
            return TryCompare(first?.Data, second?.Data, requiredSameness, out sameness);
        }

        public IReadOnlyList<Guid> FindMatches(FaceEngineIndex indexes, float requiredDentity)
        {
            lock (_faces)
                return _faces.Where(f => f.Value.Any(d => Faces.Cosine(indexes.Data, d) >= requiredDentity)).Select(f => f.Key).ToList();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The stored (compressed) form of an index is its bytes as they are.
    /// </summary>
    public sealed class HistogramIndexMapper : IFaceIndexMapper
    {
        public FaceCompressedIndex ToIndex(FaceEngineIndex index) => new FaceCompressedIndex(index.Data, 1);

        public FaceEngineIndex ToFeatures(FaceCompressedIndex compressedIndex) => compressedIndex.Bytes == null ? null : new FaceEngineIndex(compressedIndex.Bytes);
    }

    /// <summary>
    /// Hands each recorded detection out once, at the first request for its frame's time or later.
    /// </summary>
    public sealed class ImmediateFaceDebugger : IFaceDebugger
    {
        private readonly List<DetectedFace> _faces = new List<DetectedFace>();

        public void RecordDebugEvent(DetectedFace face)
        {
            lock (_faces)
                _faces.Add(face);
        }

        public List<DetectedFace> GetDebugEvents(DateTime since)
        {
            lock (_faces)
            {
                var due = _faces.Where(f => f.Face.TimestampUtc <= since).ToList();
                _faces.RemoveAll(due.Contains);
                return due;
            }
        }

        public List<FaceDebugData> GetDebugData() => new List<FaceDebugData>();
    }
}
