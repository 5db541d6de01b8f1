/*
 * Finds corner-like feature points inside a rectangle of a 3-byte-per-pixel frame and returns each
 * as a flat index y * width + x into the frame. DetectCorners calls ComputeCornerMap, which uses
 * ComputeDerivatives to store squared and cross gradient products in the shared derivatives
 * buffers. SmoothBuffer then blurs each buffer with the static Gaussian kernel, and an eigenvalue
 * ratio per pixel is written into cornerMap. DetectCorners keeps points that are maxima of
 * cornerMap along their row and column, then drops any point with a stronger candidate within a
 * diamond of radius 4.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CrowdCounterPlugins {

  ///<summary>Detects feature points.</summary>
  public class CornerDetector {

    /// <summary>
    /// Indexes into the derivatives array; COUNT is the number of buffers.
    /// </summary>
    private enum Direction {
      DirXX = 0,
      DirYY = 1,
      DirXY = 2,
      COUNT = 3
    }

    private const int KernelRadius = 2;
    private const int KernelSize = 5;

    private static double[] gaussKernel;
    static CornerDetector() {
      InitKernel();

    }

    private static void InitKernel()
    {
      // Builds a 5x5 Gaussian with sigma 1.2 (2 * 1.2 * 1.2 = 2.88), stored row by row; the
      // constant divisor cancels in the normalisation below.
      gaussKernel = new double[25];
      int s = 0;
      double sum = 0.0;
      for (int i = -2; i <= 2; ++i) {
        for (int j = -2; j <= 2; ++j) {
          sum += gaussKernel[s] = Math.Exp(- (j*j+i*i) / 2.88) / (Math.Sqrt(2 * Math.PI) * 1.2);
          s++;
        }
      }

      // Dividing by the sum makes the 25 weights add up to 1, so smoothing keeps the scale of the
      // buffers.
      s = 0;
      for (int i=-2; i <= 2; ++i) {
        for (int j=-2; j<=2; ++j) {
          gaussKernel[s] /= sum;
          ++s;
        }
      }
    }

    /// <summary>
    /// One value per frame pixel, indexed y * width + x, where width is yWRJBfJAlO0();
    /// ComputeCornerMap writes it and DetectCorners reads it.
    /// </summary>
    private readonly double[]  cornerMap;
    private readonly PluginContracts.ImageFrame image;
    /// <summary>
    /// Three dense buffers for the XX, YY and XY products, laid out for the clipped region rather
    /// than the whole frame.
    /// </summary>
    private readonly double[][] derivatives = new double[3][];
    /// <summary>
    /// Starts at -1 so that EnsureBuffers(0) in the constructor allocates empty arrays.
    /// </summary>
    private int bufferSize = -1;

    public CornerDetector(PluginContracts.ImageFrame img) {
      image = img;
      cornerMap = new Double[img.yWRJBfJAlO0() * img.fieJBZUDgb3()];
      EnsureBuffers (0);
    }

    /// <summary>
    /// Only grows the buffers; any reallocation discards their contents, so it must run before the
    /// derivatives are written.
    /// </summary>
    private void EnsureBuffers(int size = 0)
    {
      if (size <= bufferSize) return;
      bufferSize = size;

      for (int i=0; i < 3; ++i) {
        derivatives[i] = new Double[bufferSize];
      }
    }

    public List<int> DetectCorners(Rectangle roi) {
      ComputeCornerMap (roi);

      int roiWidth  = image.yWRJBfJAlO0();
      int roiHeight = image.fieJBZUDgb3();

      // Leaves out the outermost row and column of the frame, because the scan reads one pixel to
      // the left, above and below each position.
      int startX = Math.Max (roi.Left, 1);
      int endX   = Math.Min (roi.Right - 1, roiWidth - 1 - 1);

      int startY = Math.Max (roi.Top, 1);
      int endY   = Math.Min (roi.Bottom - 1, roiHeight - 1 - 1);


      bool[] isMax = new Boolean[roiWidth * roiHeight];
      var cornerPnts = new List<int> (roi.Width * roi.Height);

      // Within each row, walk down while values fall, then up while they rise; the place where the
      // rise stops is a peak along the row.
      for (int y = startY; y < endY; ++y) {
        int x = startX;
        int pos = y * roiWidth + startX;

        // Seeds prev with the pixel left of startX, which exists because startX is at least 1.
        double prev = cornerMap[pos - 1];
        double value = cornerMap[pos];

        while (x <= endX) {
          while (value <= prev && x <= endX) {
            prev = value;
            x++; pos++;
            value = cornerMap[pos];
          }
          while (value >= prev && x <= endX) {
            prev = value;
            x++; pos++;
            value = cornerMap[pos];
          }

          // Reaching here with x inside the range means value < prev, so pos - 1 holds the peak.
          // Example: 1, 3, 5, 4 stops on 4 and checks 5.
          if (x <= endX) {
            pos --;

            // The peak must also be strictly above its vertical neighbours; it is marked in isMax
            // so IsLocalMax can compare candidates only with each other.
            if (prev > cornerMap[pos - roiWidth] && prev > cornerMap[pos + roiWidth]) {
              cornerPnts.Add(pos);
              isMax[pos] = true;
            }
            pos ++;
          }
        }
      }

      var res = new List<int> (cornerPnts.Count);

      Size sz = new Size (image.yWRJBfJAlO0(), image.fieJBZUDgb3());


      foreach (var y in cornerPnts) {
        // Radius 4 keeps only the strongest candidate nearby; candidates with equal values are all
        // kept.
        if (IsLocalMax (y, isMax, cornerMap, sz, 4)) {
          res.Add (y);
        }
      }

      return res;
    }

    private static Boolean IsLocalMax (Int32 ptr, Boolean[] notmax, Double[] map, System.Drawing.Size sz, Int32 rad)
    {
      int width  = sz.Width;
      int height = sz.Height;

      // Recovers x and y from the flat index, using the same row length as DetectCorners.
      int x = ptr % width;
      int y = ptr / width;
      Double v = map[ptr];

      int iTop = Math.Max (0, y - rad);
      int iBot = Math.Min (height - 1, y + rad);
      for (int i = iTop; i <= iBot; ++i) {
        // Shrinks the half-width by the row distance, giving a diamond: at rad 4, the row y±4
        // checks only column x and row y checks x-4..x+4. Each range is clipped to the image.
        int nl = rad - Math.Abs (i - y);
        int lt = Math.Max (0, x - nl);
        int rt = Math.Min (width - 1, x + nl);
        int pos = i * width + lt;
        for (int j = lt; j <= rt; ++j, ++pos)
          if (notmax [pos] && map [pos] > v)
            return false;
      }

      return true;
    }

    private unsafe void ComputeCornerMap (Rectangle roi)
    {
			// A rectangle two pixels or less in either direction is skipped, and cornerMap is left
			// as it was.
			if (roi.Width <= 2 || roi.Height <= 2) return;

      ComputeDerivatives (image, roi);

      // These sizes match the dense layout written by ComputeDerivatives, one value per pixel from
      // the clipped start to the clipped end.
      Size sizeDerivative = new Size (Math.Min (image.yWRJBfJAlO0() - 2, roi.Right - 1) - Math.Max (1, roi.Left) + 1,
                                      Math.Min (image.fieJBZUDgb3() - 2, roi.Bottom - 1) - Math.Max (1, roi.Top) + 1);

      SmoothBuffer (derivatives [(int)Direction.DirXX], sizeDerivative);
      SmoothBuffer (derivatives [(int)Direction.DirYY], sizeDerivative);
      SmoothBuffer (derivatives [(int)Direction.DirXY], sizeDerivative);

      // these operations are valid for the center portion of the ROI
      int roiStartX = Math.Max (1, roi.Left);
      int roiEndX   = Math.Min (image.yWRJBfJAlO0() - 2, roi.Right - 1);
      int roiStartY = Math.Max (1, roi.Top);
      int roiEndY   = Math.Min (image.fieJBZUDgb3() - 2, roi.Bottom - 1);

      int w = image.yWRJBfJAlO0();

      fixed (double* pDerivativeXX = derivatives [(int)Direction.DirXX]) fixed (double* pDerivativeYY = derivatives [(int)Direction.DirYY]) fixed (double* pDerivativeXY = derivatives [(int)Direction.DirXY]) {
          int dIndex = 0;
          for (int i = roiStartY; i <= roiEndY; ++i)
            for (int j = roiStartX; j <= roiEndX; ++j) {
              // The XX and YY sums form the trace of the structure tensor; a trace of 900 or less
              // is treated as flat and skipped.
              double blockSum = pDerivativeXX [dIndex], blockSqSum = pDerivativeYY [dIndex];
              // we should explicitly reject low contrast (flat) areas
              if (blockSum + blockSqSum > 900) {
                double xySum = pDerivativeXY[dIndex];

                double eig, eig2;
                // The eigenvalue ratio small/large lies in [0, 1]. Example: XX = YY = 100 and XY =
                // 0 give 200 and 200, ratio 1. XX = 1000, YY = XY = 0 give 0 and 2000, ratio 0,
                // which is rejected.
                ComputeEigenValues (blockSum, blockSqSum, xySum, out eig, out eig2);

                // The lower bound on the larger value keeps the division finite.
                if (eig2 >= 0.001) {
                  double lambda_norm = eig / eig2;

                  if (lambda_norm > 0.3) {
                    // Maps the dense buffer position back to the frame index used by
                    // DetectCorners.
                    int index = i * w + j;
                    cornerMap[index] = lambda_norm;
                  }
                }
              }

              // Moves forward for every pixel, kept or not, so dIndex stays in step with the dense
              // layout.
              ++dIndex;
            }
          }
    }

    private unsafe void ComputeDerivatives (PluginContracts.ImageFrame src, Rectangle roi)
    {
      Int32 newBufferSize = PluginTools.RegionSizer.GetPixelCount (roi);
      EnsureBuffers (newBufferSize);

      int w = src.yWRJBfJAlO0();
      int h = src.fieJBZUDgb3();
      int stride = src.vnVJB0quWTK();

      // Starts at column 1 and row 1 so that the left and upper neighbours used by the backward
      // differences are always inside the frame.
      int j0 = Math.Max(1, roi.Left), j1 = Math.Min(w-2, roi.Right - 1);
      int i0 = Math.Max(1, roi.Top), i1 = Math.Min(h-2, roi.Bottom - 1);

      fixed (byte* pData = src.R0yJBAGeUJZ()) fixed (double* pDerivativeXX = derivatives [(int)Direction.DirXX]) fixed (double* pDerivativeYY = derivatives [(int)Direction.DirYY]) fixed (double* pDerivativeXY = derivatives [(int)Direction.DirXY]) {
          // Pixels are 3 bytes wide; each row start is taken from the stride, while the output
          // pointers keep running so the buffers stay dense.
          int srcStartIndex = i0 * stride + j0 * 3;

          double* pSumDerivativeXX = pDerivativeXX;
          double* pSumDerivativeYY = pDerivativeYY;
          double* pSumDerivativeXY = pDerivativeXY;

          for (int i = i0; i <= i1; ++i, srcStartIndex += stride) {
            byte* pCurrentRow  = pData + srcStartIndex;
            byte* pPreviousRow = pCurrentRow - stride;
            byte* pImgDataShifted = pCurrentRow - 3;

            byte prev_b = pImgDataShifted[2];
            byte prev_g = pImgDataShifted[1];
            byte prev_r = pImgDataShifted[0];

            for (int j = j0; j <= j1; ++j) {
              byte b = pCurrentRow[2];
              byte g = pCurrentRow[1];
              byte r = pCurrentRow[0];


              // Weighted differences with the left neighbour (dx) and the pixel above (dy), using
              // weights 0.3, 0.59 and 0.11 on bytes 2, 1 and 0.
              Double dx = (b - prev_b) * 0.3 + (g - prev_g) * 0.59 + (r - prev_r) * 0.11;
              Double dy = (b - pPreviousRow [2]) * 0.3 + (g - pPreviousRow [1]) * 0.59 + (r - pPreviousRow [0]) * 0.11;
              Double dpx2 = dx * dx;
              Double dpy2 = dy * dy;
              Double dpxy = dx * dy;

              *pSumDerivativeXX = dpx2;
              *pSumDerivativeYY = dpy2;
              *pSumDerivativeXY = dpxy;

              pSumDerivativeXX++; pSumDerivativeYY++; pSumDerivativeXY++;
              prev_b = b;
              prev_g = g;
              prev_r = r;
              pCurrentRow += 3;
              pPreviousRow += 3;
            }
          }
        }
    }

    private static unsafe void SmoothBuffer(Double[] buffer, Size sz)
    {
      int width  = sz.Width;
      int height = sz.Height;


      // Only positions at least KernelRadius from every edge are smoothed, in place; the outer two
      // rows and columns keep their raw values.
      int j0 = KernelRadius, j1 = width - 1 - KernelRadius;
      int i0 = KernelRadius, i1 =  height - 1 - KernelRadius;

      // After reading 5 values, adding w moves to the same column one row down. Example: width 10
      // gives w = 5 and startOffset = -22, the top-left of the 5x5 window.
      int w = width - (KernelRadius * 2 + 1);
      int startOffset = (-KernelRadius) * width - KernelRadius;

      fixed (Double* pData = buffer) fixed (Double* pKernelData = gaussKernel) {
          for (int i = i0; i <= i1; ++i) {
            Double* pDst = pData + i * width + j0;
            for (int j = j0; j <= j1; ++j) {
              Double* pKernelItem = pKernelData;

              Double* pSrc = pDst + startOffset;
              Double sum = 0;

              int k = 0;
              do {
                Double* pSrcNext = pSrc + KernelSize;

                int n = KernelSize;
                do {
                  sum += *pSrc * *pKernelItem;
                  ++pSrc;
                  ++pKernelItem;
                } while (--n != 0);

                pSrc = pSrcNext + w;
              } while (++k < KernelSize);

              *pDst = sum;
              ++pDst;
            }
          }
        }
    }

    /// <summary>
    /// Returns the characteristic roots scaled by two: a + b ± sqrt((a + b)² − 4(ab − c²)). The
    /// factor cancels in the ratio used by the caller.
    /// </summary>
    private void ComputeEigenValues (Double a, Double b, Double c, out Double eig1, out Double eig2)
    {
      Double negB = a + b;
      Double D = a * b - c * c;
      // A negative determinant is treated as 0, which makes the smaller root 0.
      if (D < 0) D = 0;

      Double sqrtVal = Math.Sqrt (negB * negB - 4 * D);
      eig2 = negB + sqrtVal;
      eig1 = negB - sqrtVal;
    }

	}
}
