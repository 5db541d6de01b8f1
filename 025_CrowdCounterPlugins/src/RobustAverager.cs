/*
 * Averages several equal-length integer arrays index by index, ignoring outliers. For each
 * position it repeatedly drops values more than four standard deviations from the mean of the
 * other values, then returns the truncated mean of what remains.
 */
using System;
using System.Collections.Generic;

namespace CrowdCounterPlugins {
  public static class RobustAverager {
    /// <summary>
    /// Reuses one scratch array per position. Each input array needs at least len elements.
    /// </summary>
    public static Int32[] Average(List<Int32[]> img, Int32 len) {
      Int32 blur = img.Count;
      Int32[] pixels = new Int32 [blur];

      Int32[] res = new Int32[len];
      for (Int32 i = 0; i < len; ++i) {
        for (Int32 j = 0; j < blur; ++j) {
          pixels[j] = img[j][i];
        }

        res[i] = RobustMean (pixels);
      }

      return res;
    }

    private static Boolean HaveSameLength(IEnumerable<Int32[]> data, Int32 len) {
      foreach (Int32[] el in data)
        if (el.Length != len)
          return false;
      return true;
    }

    /// <summary>
    /// Uses leave-one-out tests: mean and variance are taken without el, and el is kept if (el −
    /// mean)² ≤ 16·variance. Example: with 10, 10, 10, 100, the value 100 fails against variance 0.
    /// Each 10 passes against mean 40 and variance 1800, so the next pass keeps all three and the
    /// result is 10.
    /// </summary>
    private static Int32 RobustMean(Int32[] arr) {
      var cut = new List<Int32> (arr);
      var tmp = new List<Int32> (arr.Length);
      while (ShouldContinue (cut.Count, tmp.Count)) {
        Int32 sum = 0, sqSum = 0;
        foreach (Int32 el in cut) {
          sum += el;
          sqSum += el * el;
        }

        tmp = new List<Int32> (cut);
        cut.Clear ();
        foreach (Int32 el in tmp) {
          // The double divisor turns the integer sums into a floating-point mean and variance.
          Double len = tmp.Count - 1;
          Double mean = (sum - el) / len;
          Double std = ((sqSum - el * el) / len) - mean * mean;

          if ((el - mean) * (el - mean) <= std * 16) {
            cut.Add (el);
          }
        }
      }

      Int32 res = 0;
      foreach (var el in cut)
        res += el;
      // Integer division truncates toward zero.
      return res / cut.Count;
    }

    /// <summary>
    /// Stops once two or fewer values remain or a pass removes nothing; on the first pass b is 0.
    /// </summary>
    private static Boolean ShouldContinue(Int32 a, Int32 b) {
      return a > 2 && a != b;
    }
  }
}
