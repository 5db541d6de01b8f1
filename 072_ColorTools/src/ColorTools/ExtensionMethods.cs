/*
 * Builds and reads motion maps, which pair a short grid of per-cell object indices with a list of
 * motion objects holding parallel x and y block arrays. Maps come from CreateFullMotionMap, which
 * makes one object over the whole grid, or from CreateMotionMapFromRects, which makes one object
 * per normalized rectangle. The Get extensions project the object list into arrays in list order.
 * ComputeTrackStatistics scores tracked masks against each object's statistical bounds from
 * GetMotionObjectBounds. SerializeMotionMap and SerializeMotionObject write a binary layout that
 * DeserializeMotionMap reads back field for field, so the three must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.Analysis;
using Gardalor.Common;
using SerializationMarkers;
using MotionMap = Gardalor.Common.FrameMetadata;

namespace ColorTools
{
    /// <summary>
    /// Clamps through IComparable&lt;T&gt; alone, so it serves any comparable type without
    /// arithmetic.
    /// </summary>
    public static class ComparableClamp<T> where T : IComparable<T>
    {
        public static T Clamp(T value, T min, T max)
        {
            // The upper bound is tested first, so with inverted bounds such as min 5 and max 3, a
            // value of 4 yields 3 while a value of 1 yields 5.
            if (value.CompareTo(max) > 0)
                return max;

            if (value.CompareTo(min) < 0)
                return min;

            return value;
        }

        public static void ClampInPlace(ref T value, T min, T max)
        {
            value = ComparableClamp<T>.Clamp(value, min, max);
        }
    }

    public static class MotionMapHelpers // Motionmap extensions
	{
		/// <summary>
		/// Every cell is set to 1, and the single object lists every coordinate in row-major order:
		/// a 2x2 map gives xs {0,1,0,1} and ys {0,0,1,1}.
		/// </summary>
		public static MotionMap CreateFullMotionMap(int width, int height)
		{
		    var fullMotionMap = new short[height, width];
            var motionObjects = new List<MotionObject>();

            var xs = new List<short>();
            var ys = new List<short>();

            for (short y = 0; y < height; y++)
                for (short x = 0; x < width; x++)
                {
                    fullMotionMap[y, x] = 1;
                    xs.Add(x);
                    ys.Add(y);
                }
         
            var motionObject = new MotionObject(xs.ToArray(), ys.ToArray(), (short) width, (short) height);
		    motionObjects.Add(motionObject);

            return new MotionMap(fullMotionMap, motionObjects);
		}

	    /// <summary>
	    /// Rect coordinates are fractions of the frame. Each rect is clipped to 0..1 and scaled by
	    /// the grid size, and its cells are stamped with a 1-based index, so 0 marks cells outside
	    /// every rect. Where rects overlap, later ones overwrite earlier ones in the grid, but each
	    /// object still lists all of its own cells.
	    /// </summary>
	    public static MotionMap CreateMotionMapFromRects(int width, int height, System.Collections.Generic.List<System.Windows.Rect> rects, double scaleX, double scaleY)
	    {
            var map = new short[height, width];
            var motionObjects = new System.Collections.Generic.List<MotionObject>();

            short index = 0;

            foreach (System.Windows.Rect rect in rects)
            {
                index++;
                System.Collections.Generic.List<short> xs = new System.Collections.Generic.List<short>();
                System.Collections.Generic.List<short> ys = new System.Collections.Generic.List<short>();

                // Inflate adds the amount on each side, so half the growth is passed: scaleX=1.5
                // on width 0.2 gives width 0.3.
                rect.Inflate(rect.Width*(scaleX - 1.0)/2.0, rect.Height*(scaleY - 1.0)/2.0);

                // The casts truncate toward zero. On a 100x50 grid, Left 0.1, Top -0.2, Right 0.5
                // and Bottom 0.4 give columns 10..49 and rows 0..19.
                var left = (short)(Math.Max(rect.Left, 0)*width);
                var top = (short)(Math.Max(rect.Top, 0)*height);

                var right = (short)(Math.Min(rect.Right, 1)*width);
                var bottom = (short)(Math.Min(rect.Bottom, 1)*height);
                
                for (short y = top; y < bottom; y++)
                    for (short x = left; x < right; x++)
                    {
                        map[y, x] = index;
                        xs.Add(x);
                        ys.Add(y);
                    }

                var motionObject = new MotionObject(xs.ToArray(), ys.ToArray(), (short)width, (short)height);
                motionObjects.Add(motionObject);
            }

            return new MotionMap(map, motionObjects);
	    }

        /// <summary>
        /// Follows the order of Objects, so index i here matches index i in GetIds and GetNames.
        /// </summary>
        public static System.Windows.Rect[] GetRects(this MotionMap motionMap)
        {
            var motionObjects = motionMap.Objects;
            var result = new System.Windows.Rect[motionObjects.Count];
            for (int index = 0; index < result.Length; index++)
            {
                var motionObject = motionObjects[index];
                result[index] = motionObject.GetDescriptionRect();
            }

            return result;
        }

        public static Guid[] GetIds(this MotionMap motionMap)
        {
            var motionObjects = motionMap.Objects;
            var result = new Guid[motionObjects.Count];
            for (int index = 0; index < result.Length; index++)
            {
                var motionObject = motionObjects[index];
                result[index] = motionObject.Id;
            }

            return result;
        }

        public static string[] GetNames(this MotionMap motionMap)
        {
            var motionObjects = motionMap.Objects;
            string[] result = new string[motionObjects.Count];
            for (int index = 0; index < result.Length; index++)
            {
                var motionObject = motionObjects[index];
                result[index] = motionObject.Name;
            }

            return result;
        }

        /// <summary>
        /// For each track, coverage is the share of its mask pixels (values above 0) that fall
        /// inside an object's bounds, summed over all objects. Bounds are in map cells and are
        /// rescaled to the mask size first. For example, a 4x4 mask with 8 set pixels, 2 of them
        /// inside one object's scaled bounds, scores 2 × 1/8 = 0.25.
        /// </summary>
        public static TimedSample[] ComputeTrackStatistics(this MotionMap motionMap, System.Collections.Generic.List<TrackedObject> tracks)
        {
            TimedSample[] samples = new TimedSample[tracks.Count];
            double[] coverage = new double[tracks.Count];
            int[] pixelCounts = new int[tracks.Count];

            for (int trackIndex = 0; trackIndex < tracks.Count; trackIndex++)
            {
                // The first pass counts set pixels. The later division runs only for set pixels,
                // so an empty mask never divides by zero and scores 0.
                for (int row = 0; row < tracks[trackIndex].GetHeight(); row++)
                for (int column = 0; column < tracks[trackIndex].GetWidth(); column++)
                    if (tracks[trackIndex].GetMask()[row, column] > 0)
                        pixelCounts[trackIndex]++;

                // Converts map cells to mask pixels: a 64-wide mask over a 16-wide map gives 4.
                var scaleX = ((double)tracks[trackIndex].GetWidth()) / motionMap.GetWidth();
                var scaleY = ((double)tracks[trackIndex].GetHeight()) / motionMap.GetHeight();

                foreach (var motionObject in motionMap.Objects)
                {
                    var bounds = motionObject.GetMotionObjectBounds();
                    var scaledBounds = new System.Windows.Rect(bounds.Left*scaleX, bounds.Top*scaleY, bounds.Width*scaleX, bounds.Height*scaleY);

                    // Bounds are inclusive on every edge, so a pixel lying exactly on Right or
                    // Bottom is counted.
                    for (int row = 0; row < tracks[trackIndex].GetHeight(); row++)
                        for (int column = 0; column < tracks[trackIndex].GetWidth(); column++)
                            if (tracks[trackIndex].GetMask()[row, column] > 0 && column >= scaledBounds.Left && column <= scaledBounds.Right && row >= scaledBounds.Top && row <= scaledBounds.Bottom)
                                coverage[trackIndex] += (1.0/pixelCounts[trackIndex]);
                }
            }

            // Samples are filled only after every track is scored, one per track in input order.
            for (int trackIndex = 0; trackIndex < tracks.Count; trackIndex++)
            {
                samples[trackIndex].Value = coverage[trackIndex];
                samples[trackIndex].Timestamp = DateTime.Now;
                samples[trackIndex].IsValid = false;
                samples[trackIndex].Id = tracks[trackIndex].GetId();
            }

            return samples;
        }

        /// <summary>
        /// When two rects intersect with positive width, the first is replaced by their union and
        /// the second is removed. Decrementing second re-examines the entry that shifted down, so
        /// the grown rect keeps being compared with later ones. Rects touching only at a vertical
        /// edge give zero width and disjoint ones give Rect.Empty, so both stay separate. Rects
        /// touching at a horizontal edge give positive width and do merge.
        /// </summary>
        public static System.Windows.Rect[] MergeOverlappingRects(System.Collections.Generic.IEnumerable<System.Windows.Rect> rects)
        {
            var list = new System.Collections.Generic.List<System.Windows.Rect>(rects);

            for (int first = 0; first < list.Count; first++)
                for (int second = first + 1; second < list.Count; second++)
                {
                    if (System.Windows.Rect.Intersect(list[first], list[second]).Width > 0)
                    {
                        var merged = list[first];
                        merged.Union(list[second]);
                        list[first] = merged;
                        list.RemoveAt(second);
                        second--;
                    }
                }

            return list.ToArray();
        }

        /// <summary>
        /// True only when GetSource reports ClassifierDetector.
        /// </summary>
        public static bool IsSourceKindOne(this MotionMap motionMap)
        {
            return motionMap.GetSource() == MotionMapSource.ClassifierDetector;
        }

        /// <summary>
        /// Returns a box centred on the mean block position that extends two standard deviations
        /// each way, with the variance computed as E[x²] − E[x]². For example, xs {0,2} give mean 1
        /// and variance (0+4)/2 − 1 = 1, so Left is −1 and Width is 4. An object with no blocks
        /// gives Rect.Empty.
        /// </summary>
        public static System.Windows.Rect GetMotionObjectBounds(this MotionObject motionObject)
        {
            if (motionObject.XBlocks.Length == 0)
                return System.Windows.Rect.Empty;

            double count;
            double meanX, meanY;
            double varianceX, varianceY;
            double halfWidth, halfHeight;

            count = 0;
            meanX = meanY = 0;
            varianceX = varianceY = 0;

            for (int index = 0; index < motionObject.XBlocks.Length; index++)
            {
                count++;

                // YBlocks is indexed by XBlocks' length, so both arrays must be equally long.
                var x = motionObject.XBlocks[index];
                var y = motionObject.YBlocks[index];

                meanX += x;
                meanY += y;

                varianceX += x*x;
                varianceY += y*y;
            }

            meanX /= count;
            meanY /= count;

            varianceX = (varianceX/count) - (meanX*meanX);
            varianceY = (varianceY/count) - (meanY*meanY);

            halfWidth = 2.0*Math.Sqrt(varianceX);
            halfHeight = 2.0*Math.Sqrt(varianceY);

            return new System.Windows.Rect(meanX - halfWidth, meanY - halfHeight, halfWidth*2, halfHeight*2);
        }

        /// <summary>
        /// Writes width, height, every map cell row by row, the object count, and then each
        /// object's bytes. DeserializeMotionMap reads width, height and count as Int32 and cells as
        /// Int16, so those getters and Map must keep those types. A null map returns null, and any
        /// failure is rethrown wrapped with the original as the inner exception.
        /// </summary>
        public static byte[] SerializeMotionMap(MotionMap motionMap)
        {
            try
            {
                if (motionMap != null)
                {
                    using (var stream = new MemoryStream())
                    {
                        using (var writer = new BinaryWriter(stream))
                        {
                            writer.Write(motionMap.GetWidth());
                            writer.Write(motionMap.GetHeight());

                            for (int row = 0; row < motionMap.GetHeight(); row++)
                                for (int column = 0; column < motionMap.GetWidth(); column++)
                                    writer.Write(motionMap.Map[row, column]);

                            writer.Write(motionMap.GetObjectCount());

                            foreach (var motionObject in motionMap.Objects)
                            {
                                var components = SerializeMotionObject(motionObject);
                                writer.Write(components, 0, components.Length);
                            }
                        }
                        stream.Flush();
                        return stream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Motionmap serminization error", ex);
            }

            return null;
        }

        /// <summary>
        /// Null input, or input of 16 bytes or fewer, returns null without reading anything.
        /// </summary>
        public static MotionMap DeserializeMotionMap(byte[] data)
        {
            try
            {
                if (data != null && data.Length > 16)
                {
                    using (var stream = new MemoryStream(data))
                    {
                        using (var reader = new BinaryReader(stream))
                        {
                            var width = reader.ReadInt32();
                            var height = reader.ReadInt32();
                            // Sizes are checked against the bytes remaining before any array is
                            // allocated, so a corrupt header throws EndOfStreamException (wrapped
                            // below). For example, a 1000x1000 map needs 2,000,000 more bytes.
                            if (width < 0 || height < 0 ||
                                (long)width * height * sizeof(short) > stream.Length - stream.Position)
                                throw new EndOfStreamException();

                            var map = new short[height, width];

                            for (int row = 0; row < height; row++)
                                for (int column = 0; column < width; column++)
                                    map[row, column] = reader.ReadInt16();

                            var motionObjects = new System.Collections.Generic.List<MotionObject>();
                            var count = reader.ReadInt32();
                            for (int objectIndex = 0; objectIndex < count; objectIndex++)
                            {
                                // The map width and height are Int16, so GetFrameWidth and
                                // GetFrameHeight must write shorts.
                                var mapWidth = reader.ReadInt16();
                                var mapHeight = reader.ReadInt16();
                                var pointCount = reader.ReadInt32();
                                // Each point needs two shorts, and the same remaining-bytes check
                                // guards both coordinate arrays.
                                if (pointCount < 0 ||
                                    (long)pointCount * 2 * sizeof(short) > stream.Length - stream.Position)
                                    throw new EndOfStreamException();

                                var xs = new short[pointCount];
                                var ys = new short[pointCount];

                                // All x values come before all y values, matching
                                // SerializeMotionObject.
                                for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
                                    xs[pointIndex] = reader.ReadInt16();

                                for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
                                    ys[pointIndex] = reader.ReadInt16();

                                var motionObject = new MotionObject(xs, ys, mapWidth, mapHeight);
                                motionObjects.Add(motionObject);
                            }
                            return new MotionMap(map, motionObjects);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Reseserialization Error Motionmap", ex);
            }

            return null;
        }

        /// <summary>
        /// Writes one object as frame width, frame height, block count, then every x block followed
        /// by every y block. The reader takes the count as Int32.
        /// </summary>
        private static byte[] SerializeMotionObject(MotionObject motionObject)
        {
            try
            {
                if (motionObject != null)
                {
                    using (var stream = new MemoryStream())
                    {
                        using (var writer = new BinaryWriter(stream))
                        {
                            writer.Write(motionObject.GetFrameWidth());
                            writer.Write(motionObject.GetFrameHeight());
                            writer.Write(motionObject.GetBlockCount());

                            for (int i = 0; i < motionObject.GetBlockCount(); i++)
                                writer.Write(motionObject.XBlocks[i]);

                            for (int i = 0; i < motionObject.GetBlockCount(); i++)
                                writer.Write(motionObject.YBlocks[i]);
                        }
                        stream.Flush();
                        return stream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("MotionObject serminization error", ex);
            }

            return null;
        }
    }
}
