/*
 * Static helpers for frame preprocessing, for smoothing one-dimensional series of doubles, and for
 * simple text output. The frame helpers shrink a frame by whole-number steps and reduce it to one
 * luma byte per pixel. The series helpers clip and average values with windows that shrink at the
 * edges. The rest write text lines, build zero-padded file names and shift rows of a
 * two-dimensional buffer.
 */
namespace HeatmapTracking {
    using System;
    using System.Drawing;
    using System.IO;
    using Gardalor;
    using PluginTools;
    using PluginContracts;
    using m7PtxAxH3O98Jrwsbct;
    public static class PeopleCountingUtils {
        public static AnalysisContext ResizeFrame(AnalysisContext frame, int targetWidth, int targetHeight) {
            // The divide-then-multiply by 2 cancels, so each step is the rounded ratio of frame
            // size to target size, at least 1. For example, width 640 with target 300 gives step 2
            // and width 320. A frame smaller than the target keeps its size.
            var heightStep = Math.Max(1, (int)Math.Round(frame.GetHeight() / (double)targetHeight / 2 * 2));
            var widthStep = Math.Max(1, (int)Math.Round(frame.GetWidth() / (double)targetWidth / 2 * 2));
            var size = new Size {
                Width = frame.GetWidth() / widthStep,
                Height = frame.GetHeight() / heightStep,
            };
            return FrameResizer.GetInstance().Resize(frame, size, default(IppScaleQuality));
        }
        /// <summary>
        /// Assumes three bytes per pixel, packed with no row padding. The three bytes of each pixel
        /// are passed to ToLuma from last to first.
        /// </summary>
        public static byte[] ToGrayBytes(AnalysisContext frame) {
            var width = frame.GetWidth();
            var height = frame.GetHeight();
            var pixelCount = width * height;
            var data = frame.GetData();
            var gray = new byte[pixelCount];
            for (var i = 0; i < pixelCount; i++) {
                var offset = 3 * i;
                gray[i] = (byte)LumaConverter.ToLuma(data[offset + 2], data[offset + 1], data[offset], 0);
            }
            return gray;
        }
        /// <summary>
        /// The directory and file name are joined by plain concatenation, so the directory must
        /// already end with a separator. Any existing file is replaced. second must be at least as
        /// long as first.
        /// </summary>
        public static void WriteSeriesToFile(double[] first, double[] second, string fileName, string directory) {
            var writer = new StreamWriter(directory+fileName);
            for (var i = 0; i < first.Length; i++) {
                writer.WriteLine(Convert.ToString(i) + "; " + Convert.ToString(first[i]) + "; "+ Convert.ToString(second[i]));
            }
            writer.Close();
        }
        /// <summary>
        /// Values whose magnitude is below 2 or above 20 become 0 before averaging over up to nine
        /// neighbours. For example, [1, 5, 25] becomes [0, 5, 0], and each output is 5/3.
        /// </summary>
        public static double[] FilterAndSmooth(double[] values) {
            var length = values.Length;
            var filtered = new double[length];
            for (var i = 0; i < length; i++) {
                if ((Math.Abs(values[i]) < 2) || (Math.Abs(values[i]) > 20)) {
                    filtered[i] = 0;
                }
                else {
                    filtered[i] = values[i];
                }
            }
            return PeopleCountingUtils.MovingAverage(filtered, 4);//moving average filter
        }
        /// <summary>
        /// Each output averages the values from i-window to i+window, clipped to the array bounds.
        /// For example, with window 4, index 0 of a 10-element array averages indexes 0 to 4. An
        /// empty array gives an empty result.
        /// </summary>
        public static double[] MovingAverage(double[] values, int window) {
            var length = values.Length;
            var result = new double[length];
            for (var i = 0; i < length; i++) {
                result[i] = 0; //result array
                var bottom = i - window > 0 ? i - window : 0; //Index window bottom
                var top = i + window < length ? i + window : length - 1; //Index window top
                var weight = 1.0 / (top - bottom + 1);
                for (var j = bottom; j < (top + 1); j++) {
                    result[i] = result[i] + values[j] * weight; //Formula
                }
            }
            return result;
        }
        /// <summary>
        /// Sums the same clipped window with the same equal weights as MovingAverage. It adds the
        /// values before the centre, the centre itself and those after it in three separate steps.
        /// </summary>
        public static double[] CenteredMovingAverage(double[] values, int window) {
            var length = values.Length;
            var result = new double[length];
            for (var i = 0; i < length; i++) {
                result[i] = 0; //result array
                var bottom = i - window > 0 ? i - window : 0; //Index window bottom
                var top = i + window < length ? i + window : length - 1; //Index window top
                for (var j = bottom; j < i; j++) {
                    var weight = 1.0 / (top - bottom + 1);
                    result[i] = result[i] + weight * values[j];
                }
                result[i] = result[i] + (values[i] / (top - bottom + 1));
                for (var j = i + 1; j < (top + 1); j++) {
                    var weight = 1.0 / (top - bottom + 1);
                    result[i] = result[i] + weight * values[j]; //Formula
                }
            }
            return result;
        }
        /// <summary>
        /// Each call appends one line holding first plus second, then the in and out counts.
        /// </summary>
        public static void AppendCountToLog(int inCount, int outCount, int first, int second) {
            var writer = new StreamWriter(@"D:\CustomersCounter\data\NumOfPeople.txt", true);
            writer.WriteLine(Convert.ToString(first + second) + "; " + Convert.ToString(inCount) + "; " + Convert.ToString(outCount));
            writer.Close();
        }
        /// <summary>
        /// Pads the number with zeros to six digits, for example 42 becomes prefix + "000042" +
        /// suffix. A negative number falls into the first branch and gets five zeros in front of
        /// its minus sign.
        /// </summary>
        public static string BuildPaddedFileName(string prefix, int number, string suffix) {
            var result = prefix;
            if (number < 10) {
                result = prefix + "00000" + Convert.ToString(number) + suffix;
            }
            if ((number > 9)&(number < 100)) {
                result = prefix = prefix+ "0000" + Convert.ToString(number) + suffix;
            }
            if ((number > 99)&(number < 1000)) {
                result = prefix + "000" + Convert.ToString(number) + suffix;
            }
            if ((number > 999)&(number < 10000)) {
                result = prefix + "00" + Convert.ToString(number) + suffix;
            }
            if ((number > 9999)&(number < 100000)) {
                result = prefix + "0" + Convert.ToString(number) + suffix;
            }
            if (number > 99999) {
                // 100000 and above are written without padding.
                result = prefix + Convert.ToString(number) + suffix;
            }
            return result;
        }
        /// <summary>
        /// Array.Copy treats the two-dimensional array as one flat row-major sequence and handles
        /// the overlapping ranges. With rowLength 3 and rowCount 4, elements 3 to 11 move to 0 to
        /// 8, and elements 9 to 11 are cleared.
        /// </summary>
        public static void ShiftRowsUp<T>(ref T[,] array, int rowLength, int rowCount) {
            Array.Copy(array, rowLength, array, 0, rowLength * (rowCount - 1));
            Array.Clear(array, rowLength * (rowCount - 1), rowLength);
        }
    }
}
