/*
 * Removes overlapping boxes from a list of ClassifiedBox values by a weighted non-maximum
 * suppression. SuppressOverlapping unpacks each box into parallel lists of rectangles, classes,
 * indices and a starting weight of 1.0. ApplyNonMaximumSuppression then scores, reorders and thins
 * those lists in place, and the surviving entries are repacked into new ClassifiedBox objects. The
 * lists must stay index-aligned throughout, because position is the only link between a rectangle
 * and its class and index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Analysis;
using ImageHelpers;

namespace NeuralInference
{
    internal static class BoxSuppression
    {
        public static List<ClassifiedBox> SuppressOverlapping(List<ClassifiedBox> o, bool s = true)
        {
            var t = new List<ClassifiedBox>();
            var @as = new List<Rect>(o.Count);
            var br = new List<PossibleClasses>(o.Count);
            var bs = new List<double>(o.Count);
            var bt = new List<int>(o.Count);
            foreach (var bv in o)
            {
                @as.Add(bv.GetBox());
                br.Add(bv.GetClassification());
                bt.Add(bv.GetIndex());
                bs.Add(1.0);
            }

            // With s false the lists are left untouched, so the result is a copy of the input in
            // its original order. An empty input gives an empty list.
            if (s)
                ApplyNonMaximumSuppression(@as, br, 0.4000000059604645, bs, bt);
            for (var bw = 0; bw < @as.Count; bw++)
            {
                var bx = new ClassifiedBox(@as[bw], br[bw], bt[bw]);
                t.Add(bx);
            }

            return t;
        }

        private static void
            ApplyNonMaximumSuppression(List<Rect> o, List<PossibleClasses> s, double t, List<double> @as, List<int> bt)
        {
            var count = o.Count;
            if (count == 0)
                return;
            var array = o.ToArray();
            var array2 = s.ToArray();
            var array3 = @as.ToArray();
            var array7 = bt.ToArray();
            var array4 = new double[count];
            var array5 = new double[count, count];
            // Each box starts at its own weight and gains from every other box of the same class:
            // the overlap area times that box's weight, divided by the larger of the two areas.
            // Two class-matched boxes of area 100 overlapping by 50, each with weight 1.0, both
            // end at 1.5.
            for (var i = 0; i < count; i++)
            {
                array4[i] = @as[i];
                var rect = array[i];
                for (var j = i - 1; j >= 0; j--)
                {
                    var rect2 = array[j];
                    var num = IntersectionArea(rect, rect2);
                    array5[j, i] = array5[i, j] = num;
                    if (array2[i] != array2[j])
                        continue;
                    var num2 = Math.Max(rect.Area(), rect2.Area());
                    array4[i] += num * @as[j] / num2;
                    array4[j] += num * @as[i] / num2;
                }
            }

            var array6 = SortIndices(array4);
            o.Clear();
            s.Clear();
            @as.Clear();
            bt.Clear();
            // Walks from the highest score down. A kept box marks with -1 every lower-ranked box
            // whose overlap reaches t times the smaller of the two areas, whatever its class. With
            // t at 0.4 and both areas 100, an overlap of 40 or more removes the lower box.
            for (var k = count - 1; k >= 0; k--)
            {
                var num3 = array6[k];
                if (num3 < 0)
                    continue;
                o.Add(array[num3]);
                s.Add(array2[num3]);
                @as.Add(array3[num3]);
                bt.Add(array7[num3]);
                for (var j = k - 1; j >= 0; j--)
                {
                    var num4 = array6[j];
                    if (num4 < 0)
                        continue;
                    var num5 = Math.Min(array[num4].Area(), array[num3].Area());
                    if (array5[num3, num4] >= t * num5)
                        array6[j] = -1;
                }
            }
        }

        private static double IntersectionArea(Rect o, Rect s)
        {
            var rect = Rect.Intersect(o, s);
            // Rect.Intersect yields Rect.Empty when the rectangles do not meet, and its size must
            // not be multiplied, so that case reports zero.
            if (!rect.Equals(Rect.Empty))
                return rect.Width * rect.Height;
            return 0.0;
        }

        /// <summary>
        /// Array.Sort with the index array as items reorders the indices along with the keys. This
        /// gives box indices in ascending score order, and it also sorts the passed score array in
        /// place.
        /// </summary>
        private static int[] SortIndices(double[] o)
        {
            var array = new int[o.Length];
            for (var i = 0; i < array.Length; i++)
                array[i] = i;
            Array.Sort(o, array);
            return array;
        }
    }
}
