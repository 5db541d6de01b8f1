/*
 * Keeps a sliding window of the last 30 direction histograms, one row of ticksInFrame values each,
 * and builds a filtered heatmap of the same shape. AddSample stores the timestamp, writes the raw
 * row, cleans the row before it against its neighbours and appends that result to the heatmap.
 * Once 30 rows are stored, both grids scroll up by one row per sample. RenderHeatmap draws the
 * heatmap under a shrunken copy of the frame and saves it as a bitmap.
 */
using System;
using System.Drawing;

namespace HeatmapTracking
{
    public class HeatmapAccumulator
    {
        const int histoLength = 30;

        /// <summary>
        /// Row n holds the cleaned raw row n-1, so the heatmap trails _rawHisto by one sample.
        /// </summary>
        double[,] _histo;
        double[,] _rawHisto;
        readonly DateTime[] _times;
        readonly double[] _intervals;
        readonly int _ticksInFrame;
        int _count;

        public double[,] Heatmap() => _histo;
        public int Filled() => _count;
        public int WindowLength() => histoLength;

        public HeatmapAccumulator(int ticksInFrame) {
            _ticksInFrame = ticksInFrame;
            _histo = new double[histoLength, _ticksInFrame];
            _rawHisto = new double[histoLength, _ticksInFrame];
            _times = new DateTime[histoLength];
            _intervals = new double[histoLength];
            _count = 0;
        }

        /// <summary>
        /// Returns the fill count, capped at 30. histo must hold at least ticksInFrame values or
        /// the block copy throws.
        /// </summary>
        public int AddSample(double[] histo, DateTime time, AnalysisContext frame)
        {
            PushTime(time);
            UpdateIntervals();
            if (_count == histoLength)
            {
                PeopleCountingUtils.ShiftRowsUp(ref _rawHisto, _ticksInFrame, histoLength);
                ApplyHistoPeriodics(_rawHisto, _count - 1, histo);
            }
            else
            {
                ApplyHistoPeriodics(_rawHisto, _count, histo);
            }

            // Runs before _count changes, since FilterHisto finds the newest row from _count.
            var residualSeries = FilterHisto(_rawHisto);

            // ShiftHeatmap lowers _count to 29, so the write below lands in the last row and the
            // increment restores 30.
            if (_count == histoLength)
                ShiftHeatmap();
            ApplyHistoPeriodics(_histo, _count, residualSeries);

            _count++;
            return _count;
        }

        void UpdateIntervals()
        {
            // Slot 0 gets 0 because there is no earlier time. When the window is full, intervals
            // scroll left the same way _times does.
            if (_count == 0)
                _intervals[0] = 0;
            else if (_count == histoLength)
            {
                Array.Copy(_intervals, 1, _intervals, 0, histoLength - 1);
                _intervals[histoLength - 1] = Interval(_times[histoLength - 1], _times[histoLength - 2]);
            }
            else
                _intervals[_count] = Interval(_times[_count], _times[_count - 1]);
        }

        double Interval(DateTime time, DateTime previous)
        {
            return (time - previous).TotalMilliseconds;
        }

        void ShiftHeatmap()
        {
            PeopleCountingUtils.ShiftRowsUp(ref _histo, _ticksInFrame, histoLength);
            _count--;
        }

        /// <summary>
        /// Cleans the row before the newest one. A value whose sign opposes the sum of its two
        /// neighbour rows becomes 0: neighbours 2 and 1 around -3 give 3 * -3 &lt; 0. With fewer
        /// than three rows stored, it returns all zeros.
        /// </summary>
        double[] FilterHisto(double[,] rv)
        {
            int rows = rv.GetLength(1);
            double[] rValue = new double[rows];
            int curIdx = _count;
            if (curIdx == rv.GetLength(0))
                curIdx -= 1;
            int prevIdx = curIdx - 1;
            if (prevIdx >= 1)
            {
                for (var j = 0; j < rows; j++)
                {
                    double sum = 0;
                    for (int i = -1; i <= 1; i++)
                    {
                        if (i != 0)
                        {
                            sum += rv[prevIdx + i, j];
                        }
                    }
                    if (sum * rv[prevIdx, j] < 0)
                    {
                        rValue[j] = 0;
                    }
                    else
                        rValue[j] = rv[prevIdx, j];
                }
            }
            return rValue;
        }

        private void ApplyHistoPeriodics(double[,] rv, int row, double[] histo)
        {
            // Offsets are in bytes over the row-major array. With 40 ticks, row 3 starts at byte
            // 960 and 320 bytes are copied.
            Buffer.BlockCopy(histo, 0, rv, row * _ticksInFrame * sizeof(double), _ticksInFrame * sizeof(double));
        }

        void PushTime(DateTime time)
        {
            if (_count < histoLength)
                _times[_count] = time;
            else
            {
                Array.Copy(_times, 1, _times, 0, histoLength - 1);
                _times[histoLength - 1] = time;
            }
        }

        public void RenderHeatmap(AnalysisContext frame, int index, TrackingResult result)
        {
            int increaseinScale = 2;
            int w = Heatmap().GetLength(1) * increaseinScale;
            int h = Heatmap().GetLength(0) * increaseinScale;

            // This is the frame height scaled to width w. A 160x120 frame with 40 ticks gives w =
            // 80 and marginTop = 60, and the cells are drawn below that strip.
            int marginTop = (int)(frame.GetHeight() * w / (double)frame.GetWidth());
            AnalysisContext resized = FrameResizer.GetInstance().Resize(frame, new Size(w, marginTop), Gardalor.IppScaleQuality.Quality);
            using Bitmap tBmp = ImageTools.ImageUtils.ConvertAccordingBitmapFormat(resized.GetWidth(), resized.GetHeight(), resized.GetData(), 1, h);

            Graphics g = Graphics.FromImage(tBmp);
            for (var i = 0; i < Heatmap().GetLength(0); i++)
            {
                for (var j = 0; j < Heatmap().GetLength(1); j++)
                {
                    var value = Heatmap()[i, j];
                    if (value > 10)
                    {
                        value = 10;
                    }
                    if (value < -10)
                    {
                        value = -10;
                    }
                    Color clr = Color.White;
                    // After clamping to ±10, negative values fade from white toward blue and
                    // positive values toward red: -5 gives (128,128,255) and 5 gives
                    // (255,128,128).
                    if (value < 0)
                    {
                        clr = Color.FromArgb(255, 255 + (int)(value * 255 / 10), 255 + (int)(value * 255 / 10), 255);
                    }
                    if (value >= 0)
                    {
                        clr = Color.FromArgb(255, 255, 255 - (int)(value * 255 / 10), 255 - (int)(value * 255 / 10));
                    }
                    g.FillRectangle(new SolidBrush(clr), j * increaseinScale, i * increaseinScale + marginTop,
                                    increaseinScale, increaseinScale);
                }
            }
            g.DrawString($"{result.InCount} / {result.OutCount}", new Font("Arial", 7), new SolidBrush(Color.Red), 1, 1);
            tBmp.Save(string.Format(@"c:\temp\2\{0:D4}p.bmp", index));
        }
    }
}
