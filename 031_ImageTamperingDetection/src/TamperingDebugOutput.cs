/*
 * Writes debugging artifacts when a TDEBUG file is present. The first line of that file names the
 * output folder. The image methods place the background gray on the left and the frame gray on the
 * right, with the frame's masked-out pixels in red. They add overlays, histograms or numbers in a
 * strip below. The text reports lay out 24 region values as 4 lines of 6. Image names come from
 * clock ticks or a five-digit counter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal static class TamperingDebugOutput
    {
        public static Tuple<bool, string> LoadDebugOutput()
        {
            // A missing file turns debugging off with an empty path.
            if (!File.Exists(@"TDEBUG"))
            {
                return new Tuple<bool, string>(false, string.Empty);
            }

            string[] a = File.ReadAllLines(@"TDEBUG");
            // An empty TDEBUG file yields (true, null), which SaveDebugFrame in TamperingDetector
            // treats as off. Only this root folder is created here, while the save methods write
            // into defocusing, lightering, covered and common subfolders under it.
            string p = a.Length != 0 ? a[0] : null;
            if (p != null) Directory.CreateDirectory(p);
            return new Tuple<bool, string>(true, p);
        }

        public static void SaveDefocusingImage(byte[] grayBkg, byte[] grayFrm, bool[] mask, RegionStats[] pBkgMedGradd,
            RegionStats[] pFrmMedGradd, bool[] gradAvailable, Size blockSize, int cnt, float r1, float r2,
            TamperingSensitivity sensitivity, string path)
        {
            int ht = 40;
            int wd = 30;
            // blockSize is used as the full pixel width and height of the gray buffers, and the
            // canvas adds a 40-pixel strip below the two side-by-side images.
            Bitmap p = new Bitmap(blockSize.Width * 2, blockSize.Height + ht, PixelFormat.Format32bppArgb);
            Bitmap imgBkg = DrawWithDefocusing(grayBkg, blockSize, null);
            Bitmap imgFrm = DrawWithDefocusing(grayFrm, blockSize, mask);

            using (Graphics g = Graphics.FromImage(p))
            {
                // Tints pixels flagged in gradAvailable on the left image with aqua at alpha 60,
                // using the same row-major indexing as the gray buffers.
                if (gradAvailable != null)
                {
                    Color aqua70 = Color.FromArgb(60, Color.Aqua);
                    for (int y = 0; y < blockSize.Height; y++)
                    {
                        int pos = y * blockSize.Width;
                        for (int x = 0; x < blockSize.Width; x++)
                        {
                            if (gradAvailable[pos])
                            {
                                imgBkg.SetPixel(x, y, aqua70);
                            }
                            
                            ++pos;
                        }
                    }
                }
                

                for (int i = 0; i < 4; i++)
                {
                    var pos = i * 6;
                    for (int j = 0; j < 6; j++)
                    {
                        // BinSize of each of the 24 regions is treated as a pixel index; a
                        // negative value means nothing is marked.
                        int pos2 = pBkgMedGradd[pos].BinSize();
                        if (pos2 >= 0)
                        {
                            // Index to coordinates: with width 320, index 650 gives x = 10, y = 2.
                            var x = pos2 % blockSize.Width;
                            var y = pos2 / blockSize.Width;
                            imgBkg.SetPixel(x, y, Color.Yellow);
                        }

                        pos2 = pFrmMedGradd[pos].BinSize();
                        if (pos2 >= 0)
                        {
                            var x = pos2 % blockSize.Width;
                            var y = pos2 / blockSize.Width;
                            imgFrm.SetPixel(x, y, Color.Yellow);
                        }

                        pos++;
                    }
                }

                g.DrawImage(imgBkg, new Point(0, 0));
                g.DrawImage(imgFrm, new Point(blockSize.Width, 0));

                SolidBrush onBrush = new SolidBrush(Color.Lime);
                SolidBrush offBrush = new SolidBrush(Color.Red);
                Pen penNoMotion = new Pen(Color.DarkGray);
                Pen penMotion = new Pen(Color.Aqua);

                double thr1 = BlockAnalyzer.GetSensitivityFactor(sensitivity);

                // Draws 24 squares of 10 pixels in 4 rows of 6, starting 30 pixels left of the
                // seam. With width 320 they span x 290 to 350 in the bottom strip.
                for (int i = 0; i < 4; i++)
                {
                    var pos = i * 6;
                    for (int j = 0; j < 6; j++)
                    {
                        Rectangle rect = new Rectangle(
                                j * 10 + blockSize.Width - wd,
                                i * 10 + blockSize.Height,
                                10,
                                10);
                        // The factor 0.5 * 1.25 is 0.625, so with a sensitivity factor of 1 and a
                        // frame mean of 100, a background mean of 60 is below 62.5 and the square
                        // is lime, otherwise red.
                        bool isFocused = pBkgMedGradd[pos].Mean() < 0.5 * thr1 * 1.25 * pFrmMedGradd[pos].Mean();
                        g.FillRectangle((isFocused ? onBrush : offBrush), rect);

                        // The outline is dark gray when under 10% of the region's samples are
                        // positive, aqua otherwise.
                        g.DrawRectangle((pBkgMedGradd[pos].PositiveRatio() < 0.1f ? penNoMotion : penMotion), rect);

                        pos++;
                    }
                }

                // r1 is written near the middle of the left half and r2 near the middle of the
                // right half, 5 pixels below the images.
                g.DrawString(r1.ToString(), new Font("Lucida Console", 12, GraphicsUnit.Pixel), new SolidBrush(Color.Black), blockSize.Width / 2, blockSize.Height + 5);
                g.DrawString(r2.ToString(), new Font("Lucida Console", 12, GraphicsUnit.Pixel), new SolidBrush(Color.Black), blockSize.Width + blockSize.Width / 2, blockSize.Height + 5);

                string strBkg = "";
                string strFrm = "";

                // Both lines list the 24 region means truncated to integers, in region order.
                for (int i = 0; i < 24; i++)
                {
                    strBkg += ((int)pBkgMedGradd[i].Mean()).ToString() + " ";
                    strFrm += ((int)pFrmMedGradd[i].Mean()).ToString() + " ";
                }

                g.DrawString(strBkg, new Font("Lucida Console", 10, GraphicsUnit.Pixel), new SolidBrush(Color.Black), 5f, blockSize.Height + 18);
                g.DrawString(strFrm, new Font("Lucida Console", 10, GraphicsUnit.Pixel), new SolidBrush(Color.Black), 5f, blockSize.Height + 30);
            }

            // Names the file by clock ticks, so images from successive calls sort by time.
            p.Save($@"{path}/defocusing/{DateTime.Now.Ticks}.png", ImageFormat.Png);
        }

        public static void SaveLighteringImage(byte[] grayBkg, byte[] grayFrm, bool[] mask, int[] hist1, int[] hist, int max, Size blockSize, int cnt, float r2, string path)
        {
            int ht = 40;
            // The canvas is 50 pixels taller than the images; the histogram baseline sits 40
            // pixels below them.
            Bitmap p = new Bitmap(blockSize.Width * 2, blockSize.Height + ht + 10, PixelFormat.Format32bppArgb);
            Bitmap imgBkg = DrawWithDefocusing(grayBkg, blockSize, null);
            Bitmap imgFrm = DrawWithDefocusing(grayFrm, blockSize, mask);

            using (Graphics g = Graphics.FromImage(p))
            {
                g.DrawImage(imgBkg, new Point(0, 0));
                g.DrawImage(imgFrm, new Point(blockSize.Width, 0));
                var pen = new Pen(Color.Red);
                var penX = new Pen(Color.Gray);

                // Gray baselines, one pixel per bucket, start 10 pixels into each half, with hist1
                // on the left and hist on the right.
                g.DrawLine(penX, 10, blockSize.Height + ht, 10 + hist1.Length, blockSize.Height + ht);
                for (int i = 0; i < hist1.Length; i++)
                {
                    // Bar height is hist[i] * 120 / max, so a bucket of 250 with max 1000 rises 30
                    // pixels.
                    int v = (int)((float)hist1[i] * (float)ht * 3.0f / max);
                    g.DrawLine(pen, i + 10, blockSize.Height + ht - v, i + 10, blockSize.Height + ht);
                }

                g.DrawLine(penX, blockSize.Width + 10, blockSize.Height + ht, blockSize.Width + 10 + hist1.Length, blockSize.Height + ht);
                for (int i = 0; i < hist.Length; i++)
                {
                    int v = (int)((float)hist[i] * (float)ht * 3.0f / max);
                    g.DrawLine(pen, i + 10 + blockSize.Width, blockSize.Height + ht - v, i + 10 + blockSize.Width, blockSize.Height + ht);
                }

                g.DrawString(r2.ToString(), new Font("Lucida Console", 12, GraphicsUnit.Pixel), new SolidBrush(Color.Black), 100.0f, blockSize.Height + 5);
            }

            // The counter is zero-padded to five digits, so 42 becomes 00042.png.
            p.Save($@"{path}/lightering/{cnt:D5}.png", ImageFormat.Png);
        }

        public static void SaveCoveredImage(byte[] grayBkg, byte[] grayFrm, bool[] mask, int[] hist1, Size blockSize, int N, int cnt, double r1, string path)
        {
            int ht = 40;
            Bitmap p = new Bitmap(blockSize.Width * 2, blockSize.Height + ht + 10, PixelFormat.Format32bppArgb);
            Bitmap imgBkg = DrawWithDefocusing(grayBkg, blockSize, null);
            Bitmap imgFrm = DrawWithDefocusing(grayFrm, blockSize, mask);
            
            using (Graphics g = Graphics.FromImage(p))
            {
                g.DrawImage(imgBkg, new Point(0, 0));
                g.DrawImage(imgFrm, new Point(blockSize.Width, 0));
                var pen = new Pen(Color.Red);
                var penX = new Pen(Color.Gray);

                g.DrawLine(penX, 10, blockSize.Height + ht, 10 + hist1.Length, blockSize.Height + ht);
                for (int i = 0; i < hist1.Length; i++)
                {
                    // Same bar drawing as the lightering image, but only one histogram, scaled by
                    // N instead of max.
                    int v = (int)((float)hist1[i] * (float)ht * 3.0f / N);
                    g.DrawLine(pen, i + 10, blockSize.Height + ht - v, i + 10, blockSize.Height + ht);
                }


                // r1 is printed with four decimals in the right half, 30 pixels below the images.
                g.DrawString($"r:{r1:F4}", new Font("Lucida Console", 10, GraphicsUnit.Pixel), new SolidBrush(Color.Black), 5.0f + blockSize.Width, blockSize.Height + 30);
            }

            p.Save($@"{path}/covered/{cnt:D5}.png", ImageFormat.Png);
        }

        public static void SaveHistogram(int[] hist, int max, int cnt, string path)
        {
            // Writes the first max buckets one per line, so max must not exceed the histogram's
            // length.
            string[] strings = new string[max];
            for (int i = 0; i < max; i++)
            {
                strings[i] = hist[i].ToString();
            }

            // Goes straight into the root debug folder, for example 00042_hist.txt.
            File.WriteAllLines(string.Format("{0}/{1:D5}_hist.txt", path, cnt), strings);
        }

        public static void SaveMotionReport(RegionStats[] pM, int cnt, string path)
        {
            using (StreamWriter sw = File.CreateText(string.Format("{0}/{1:D5}.motion.txt", path, cnt)))
            {
                for (int i = 0; i < 4; i++)
                {
                    var pos = i * 6;
                    string strBkg = string.Empty;
                    for (int j = 0; j < 6; j++)
                    {
                        // Each region gives its positive count and total, both padded to width 6,
                        // then its ratio with five decimals, separated by " | ".
                        strBkg += $@"{pM[pos].PositiveCount,6} {pM[pos].SampleTotal,6} {pM[pos].PositiveRatio:0.00000} | ";
                        pos++;
                    }

                    sw.WriteLine(strBkg);
                }

                sw.WriteLine();
            }
        }

        public static void SaveGradientReport(RegionStats[] pBkgMedGradd, RegionStats[] pFrmMedGradd, int cnt, string path)
        {
            using (StreamWriter sw = File.CreateText(string.Format("{0}/{1:D5}.grad.txt", path, cnt)))
            {
                // The first table puts the background means and frame means of each row of 6 side
                // by side, zero-padded to five digits.
                for (int i = 0; i < 4; i++)
                {
                    var pos = i * 6;
                    string s = string.Empty;
                    for (int j = 0; j < 6; j++)
                    {
                        s += $@"{pBkgMedGradd[pos].Mean():00000} ";
                        pos++;
                    }

                    pos = i * 6;
                    s += $@"     ";

                    for (int j = 0; j < 6; j++)
                    {
                        s += $@"{pFrmMedGradd[pos].Mean():00000} ";
                        pos++;
                    }

                    sw.WriteLine(s);
                }

                sw.WriteLine();

                // The second table repeats the background means but shows the frame means halved.
                for (int i = 0; i < 4; i++)
                {
                    var pos = i * 6;
                    string s = string.Empty;
                    for (int j = 0; j < 6; j++)
                    {
                        s += $@"{pBkgMedGradd[pos].Mean():00000} ";
                        pos++;
                    }

                    pos = i * 6;
                    s += $@"     ";
                    for (int j = 0; j < 6; j++)
                    {
                        // The mean is truncated to int before halving, so 123.9 becomes 123 and
                        // then 61.5.
                        var halfMean = (int)pFrmMedGradd[pos].Mean() * 0.5f;
                        s += $@"{halfMean:00000} ";
                        pos++;
                    }

                    sw.WriteLine(s);
                }
            }
        }

        #region * Utils *

        private static Bitmap DrawWithDefocusing(byte[] gray, Size size, bool[] roi)
        {
            // Builds an unblended bitmap from a row-major gray buffer, one pixel per byte.
            Bitmap a = new Bitmap(size.Width, size.Height);
            for (int y = 0; y < size.Height; y++)
            {
                int pos = y * size.Width;
                for (int x = 0; x < size.Width; x++)
                {
                    var q = gray[pos];
                    Color c;
                    // With no ROI every pixel is gray; otherwise pixels whose ROI entry is false
                    // become opaque red.
                    if (roi == null || roi[pos])
                    {
                        c = Color.FromArgb(q, q, q);
                    }
                    else
                    {
                        c = Color.FromArgb(255, 255, 0, 0);
                    }

                    a.SetPixel(x, y, c);

                    ++pos;
                }
            }

            return a;
        }

        #endregion
    }
}
