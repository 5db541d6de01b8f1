/*
 * Accumulates binary motion masks into two grids of the same size: a decaying motion density that
 * RenderJpeg draws, and a per-cell count of frames with motion that TakeSnapshot scales to bytes.
 * ProcessFrame sizes both grids from the first frame it gets, and later frames with other
 * dimensions leave them unchanged. Timing gates compare a caller-supplied time with stored
 * timestamps. TryAdvanceFrame also records the seconds since the last accepted frame, and the next
 * ProcessFrame uses that gap as its decay step. TakeSnapshot arms a reset, so the counts restart
 * at the next frame.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using HeatMaps.Common;
using HeatMaps.Logic;
using HeatMapCaching;


namespace HeatMapPlugin
{
    public class HeatMapAccumulator
    {
        /// <summary>
        /// How long after the last TakeSnapshot IsActivityDue starts returning true.
        /// </summary>
        readonly TimeSpan activityInterval = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Minimum gap between frames that TryAdvanceFrame accepts, which allows at most 25 frames
        /// per second.
        /// </summary>
        readonly TimeSpan frameInterval = TimeSpan.FromSeconds(0.04);
        /// <summary>
        /// Window shared by both event methods through lastSmartObjects, so an accepted event of
        /// either kind blocks the other for six hours.
        /// </summary>
        readonly TimeSpan eventInterval = TimeSpan.FromHours(6);
        /// <summary>
        /// Defaults to 100 ms; SetDecayTime replaces it with one hundredth of the decay time, for
        /// example 300 s gives 3 s.
        /// </summary>
        private    TimeSpan publishInterval = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Decay period in seconds for the density grid; it stays at 10 until SetDecayTime is
        /// called.
        /// </summary>
        private double decayTimeSeconds = 10;
        /// <summary>
        /// True once Initialize has allocated the grids; ProcessFrame allocates them while it is
        /// false.
        /// </summary>
        private bool isFirst;
        /// <summary>
        /// When true, the next CalcActivity clears the counts first; it starts true so that the
        /// first frame begins from zero.
        /// </summary>
        private bool isNotifySecurity;
        private int counter;
        private MotionActivity<double> motionDensity;
        private MotionActivity<int> motionActivity;
        private readonly IHeatMapRenderer _dataRender;

        private DateTime lastHmCreated;
        private DateTime lastNotifiSecurity;
        private DateTime lastHmSaved;
        private DateTime lastSmartObjects;
        /// <summary>
        /// Seconds between the last two frames accepted by TryAdvanceFrame, used as the decay step
        /// in CalcDev.
        /// </summary>
        private double elapsedTimeDelta;

        private ImageColorScheme imageColorScheme;
        private Scale scale;

        public ImageColorScheme GetColorScheme()
        {
            return imageColorScheme;
        }

        public void SetColorScheme(ImageColorScheme value)
        {
            imageColorScheme = value;
            // Pushes the new scheme to the renderer at once, together with the current scale.
            UpdateRenderer(imageColorScheme, scale);
        }

        public Scale GetScale()
        {
            return scale;
        }

        public void SetScale(Scale value)
        {
            scale = value; 
            UpdateRenderer(imageColorScheme, scale);
        }

        public HeatMapAccumulator()
        {
            isFirst = false;
            counter = 0;
            imageColorScheme = ImageColorScheme.BlueGreenYellowRed;
            scale = Scale.Linear;
            // The renderer is built once here; later scheme or scale changes go through Configure
            // on this same instance.
            _dataRender = new ColorSchemeHeatMapRenderer(imageColorScheme, scale, OpacityHelper.GetOpacity(OpacityTypes.Medium), 0);
            lastHmCreated = DateTime.UtcNow;
            lastNotifiSecurity = DateTime.UtcNow;
            lastHmSaved = DateTime.UtcNow;
            var h = eventInterval.TotalHours;
            // Backdates the event timer by 5.99 hours, so the six-hour window first opens about 36
            // seconds (0.01 h) after construction.
            lastSmartObjects = DateTime.UtcNow.AddHours(-h + 0.01);
            isNotifySecurity = true;
        }

        /// <summary>
        /// Both grids are stored row-major, so cell (row i, column j) sits at Width * i + j.
        /// </summary>
        private void Initialize(MotionFrame d)
        {
            var w = d.ColumnCount();
            var h = d.RowCount();
            motionDensity = new MotionActivity<double> { Width = w, Height = h, Field = new double[w * h] };
            motionActivity = new MotionActivity<int>() { Width = w, Height = h, Field = new int[w * h] };
            isFirst = true;
        }

        /// <summary>
        /// Maps the enum to seconds; any value not listed falls back to 1 second.
        /// </summary>
        private static double DecayTime(HeatMapDecayTime heatMapDecayTime)
        {
            double result = 1;
            switch (heatMapDecayTime)
            {
                case (HeatMapDecayTime.Five):
                    result = 300;
                    break;
                case (HeatMapDecayTime.Ten):
                    result = 600;
                    break;
                case (HeatMapDecayTime.Thirty):
                    result = 1800;
                    break;
                case (HeatMapDecayTime.Sixty):
                    result = 3600;
                    break;
            }
            return result;
        }

        public void SetDecayTime(HeatMapDecayTime d)
        {
            decayTimeSeconds =  DecayTime(d);
            publishInterval = TimeSpan.FromSeconds(decayTimeSeconds / 100);
         }

        public void UpdateRenderer(ImageColorScheme imageColorScheme, Scale scale)
        {
            var o = _dataRender as ColorSchemeHeatMapRenderer;
            // If the renderer is not a ColorSchemeHeatMapRenderer, the call is skipped.
            o?.Configure(imageColorScheme, scale, OpacityHelper.GetOpacity(OpacityTypes.Medium), -1);
        }

       
        /// <summary>
        /// Density must be updated before activity, and both depend on the grids that Initialize
        /// allocates from the first frame.
        /// </summary>
        public void ProcessFrame(MotionFrame heatmapSource)
        {
            if (!isFirst)
            {
                Initialize(heatmapSource);
            }
            CalcDev(heatmapSource);
            CalcActivity(heatmapSource);
        }

        private void CalcDev(MotionFrame heatmapSource)
        {
            // Frames whose size differs from the grid are ignored rather than resampled.
            if (heatmapSource.RowCount() != motionDensity.Height || heatmapSource.ColumnCount() != motionDensity.Width)
            {
                return;
            }
            // a is exp(-dt / (decay / 3)), the share of the old value kept; with dt 0.04 s and
            // decay 300 s, a ≈ 0.9996. Each cell moves toward 1 where the mask is set and toward 0
            // where it is not, so cells that start at 0 stay within [0, 1].
            var a = 1 - FrameProcExpWeight(elapsedTimeDelta, decayTimeSeconds);
            for (int i = 0; i < motionDensity.Height; i++)
            {
                for (int j = 0; j < motionDensity.Width; j++)
                {
                    int s;
                    if (heatmapSource.Mask[i, j] == 0)
                    {
                        s = 0;
                    }
                    else
                    {
                        s = 1;
                    }
                    double g = s;
                    double d = a * motionDensity.Field[motionDensity.Width * i + j] + (1 - a)*g;
                    motionDensity.Field[motionDensity.Width * i + j] = d;
                }
            }
        }

        /// <summary>
        /// Returns 1 - exp(-e / (p / 3)); e = 0 gives 0, which leaves the density unchanged.
        /// </summary>
        private static double FrameProcExpWeight(double e, double p)
        {
            var l = p / 3.0;
            return 1 - Math.Exp(-e / l);
        }

        private void CalcActivity(MotionFrame heatmapSource)
        {
            // A reset armed by TakeSnapshot takes effect before this frame is counted, so the
            // frame belongs to the new period.
            if (isNotifySecurity)
            {
                ResetActivity();
            }
            AggregateActivity(heatmapSource);
        }

        private void ResetActivity()
        {
            for (int i = 0; i < motionActivity.Height; i++)
            {
                for (int j = 0; j < motionActivity.Width; j++)
                {
                    motionActivity.Field[motionActivity.Width * i + j] = 0;
                }
            }
            isNotifySecurity = false;
            // Period counts the frames aggregated since the last reset.
            motionActivity.Period = 0;
        }

        private void AggregateActivity(MotionFrame heatmapSource)
        {
            // A frame with mismatched dimensions adds nothing, not even to Period.
            if (heatmapSource.RowCount() != motionActivity.Height || heatmapSource.ColumnCount() != motionActivity.Width)
            {
                return;
            }
            for (int i = 0; i < motionActivity.Height; i++)
            {
                for (int j = 0; j < motionActivity.Width; j++)
                {
                    if (heatmapSource.Mask[i, j] != 0)
                    {
                        motionActivity.Field[motionActivity.Width * i + j]++;
                    }
                }
            }
            motionActivity.Period++;
        }

        /// <summary>
        /// Returns the scaled counts, restarts the activity timer and arms a reset for the next
        /// frame; before the first frame it returns null but still arms the reset.
        /// </summary>
        public MotionActivity<byte> TakeSnapshot(DateTime now)
        {
            var a = MotionActivity();

            lastNotifiSecurity = now;
            isNotifySecurity = true;
            return a;
        }

        private MotionActivity<byte> MotionActivity()
        {
            if (motionActivity == null)
            {
                return null;
            }

            var maxAct = motionActivity.Field.Max();

            var width = motionActivity.Width;
            var height = motionActivity.Height;
            var field = new byte[height*width];
            // The busiest cell maps to 255: with a maximum of 50, coeff is 5.1 and a cell holding
            // 10 becomes 51. If every count is zero, coeff is 0 and all bytes are 0.
            double coeff = maxAct > 0 ? 255.0 / maxAct : 0;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    field[i * width + j] = (byte) (coeff * motionActivity.Field[i * width + j]);
                }
            }

            // Period is scaled by the same coeff and kept as an int: a Period of 100 with coeff
            // 5.1 gives 510.
            int period = (int)(motionActivity.Period*coeff);
            return new MotionActivity<byte>() {Field = field, Height = height, Width = width, Period = period };
        }

        private bool ShouldBeProcessed(DateTime now, DateTime lastCall, TimeSpan timeout)
        {
            var a = now - lastCall;
            // The comparison is strict, so exactly one interval after the last call is not yet
            // due.
            return a > timeout;
        }

        /// <summary>
        /// Returns null before the first frame or when the renderer yields no image; the caller
        /// owns the stream, whose Position is at the end of the written data.
        /// </summary>
        public MemoryStream RenderJpeg()
        {
            if (motionDensity == null)
            {
                return null;
            }
            using (var image = _dataRender.RenderActivity(motionDensity, false))
            {
                if (image == null)
                {
                    return null;
                }
                var jpegImage = new MemoryStream();
                image.Save(jpegImage, System.Drawing.Imaging.ImageFormat.Jpeg);
                return jpegImage;
            }
        }

        public bool TryAdvanceFrame(DateTime now)
        {
            if (!ShouldBeProcessed(now, lastHmCreated, frameInterval))
            {
                return false;
            }
            // The first accepted call measures from construction time, because lastHmCreated is
            // initialised there.
            elapsedTimeDelta = (now - lastHmCreated).TotalSeconds;
            lastHmCreated = now;
            return true;
        }
        public bool IsActivityDue(DateTime now)
        {
            return ShouldBeProcessed(now, lastNotifiSecurity, activityInterval);
        }

        /// <summary>
        /// Succeeds only when the window has elapsed, the source and its zYQJhn4i6NE are non-null,
        /// and at least 1% of cells show motion; success restarts the shared window.
        /// </summary>
        public bool TryRegisterEvent(MotionFrame heatmapSource, FrameSource source, DateTime now)
        {
            if (!ShouldBeProcessed(now, lastSmartObjects, eventInterval))
            {
                return false;
            }
            if (source == null || source.zYQJhn4i6NE == null)
            {
                return false;
            }
            if (GetMotionFraction(heatmapSource) < 0.01)
            {
                return false;
            }
            lastSmartObjects = now;
            return true;
        }

        /// <summary>
        /// The opposite of TryRegisterEvent: succeeds when at most 1% of cells show motion. A null
        /// frame counts as 0, so it qualifies.
        /// </summary>
        public bool TryRegisterQuietEvent(MotionFrame heatmapSource, DateTime now)
        {
            if (!ShouldBeProcessed(now, lastSmartObjects, eventInterval))
            {
                return false;
            }
            if (GetMotionFraction(heatmapSource) > 0.01)
            {
                return false;
            }
            lastSmartObjects = now;
            return true;
        }

        public bool TryPublish(DateTime now)
        {
            if (!ShouldBeProcessed(now, lastHmSaved, publishInterval))
            {
                return false;
            }
            lastHmSaved = now;
            return true;
        }


        /// <summary>
        /// Share of mask cells that are non-zero: 30 set cells in a 10 × 10 mask give 0.3. A null
        /// frame returns 0.
        /// </summary>
        private double GetMotionFraction(MotionFrame heatmapSource)
        {
            if (heatmapSource == null)
            {
                return 0;
            }
            
            var e = 0;
            for (int i = 0; i < heatmapSource.RowCount(); i++)
            {
                for (int j = 0; j < heatmapSource.ColumnCount(); j++)
                {
                    if (heatmapSource.Mask[i, j] != 0)
                    {
                        e++;
                    }
                }
            }
            return (double)e / (heatmapSource.RowCount() * heatmapSource.ColumnCount());
        }
    }

}
