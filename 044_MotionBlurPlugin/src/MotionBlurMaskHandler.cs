/*
 * Builds a coarse 0/1 blur mask from the rectangular zones in a channel's settings and returns it
 * with the blur options whenever a mask-and-settings command arrives. Configure stores the
 * settings and notes whether any zones exist. HandleCommand then builds the mask at one-eighth of
 * the frame size: it marks each cell whose normalized position lies inside any zone rectangle,
 * then grows the marked area by one cell on every side. Start and Dispose do nothing, and
 * ResolveFilter returns the filter it is given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MacroscopSdk;
using MotionBlur.Common;
using Point = System.Windows.Point;

namespace MotionBlurPlugin
{
    [Guid("9B4CFCBB-8144-4F27-865D-D5DFAA8C44F9")]
    [ServerFunction]
    [LocalizedName("Plugins.MotionBlur.PluginName")]
    sealed class MotionBlurMaskHandler : ObjectSegmentatorService
    {
        bool zonesSpecified;
        /// <summary>
        /// Set in Configure and read by HandleCommand for BlurZones and BlurOptions, so Configure
        /// must run before any command is handled.
        /// </summary>
        ChannelSpecificSettings task;
        public override TimeSpan GetCacheDuration()
        {
            return new TimeSpan(0, 1, 0);
        }

        public override void Configure(Guid objectId, FunctionConfiguration configuration, BackgroundTaskContext context)
        {
            // Falls back to the default settings when the task is missing or of another type.
            task = context.ObjectSettings.Task as ChannelSpecificSettings ?? ChannelSpecificSettings.GetDefaultSettings();
            zonesSpecified = task.BlurZones.Count > 0;
        }

        public override void Start(FunctionStartArgs args, DetectObjectsCallback delegateDetect, FrameDetectorSet frameDetectors)
        {
            
        }

        public override object HandleCommand(object command)
        {
            if (command is MotionBlurGetMaskAndSettingsCommand comm)
            {
                // With no zones the result carries a null mask rather than an all-zero array.
                var mask = zonesSpecified ? GetMask(comm.FrameWidth, comm.FrameHeight) : null;

                return new MotionBlurGetMaskAndSettingsCommandResult(mask, task.BlurOptions);
            }

            // Any other command type gets null.
            return null;
        }

        public override void Dispose()
        {
            
        }
        
        public override DetectorFilter ResolveFilter(Guid querySourceFunctionId, DetectorQuery queryDetector, DetectorFilter detector)
        {
            return detector;
        }

        /// <summary>
        ///     Получение маски по указанным в настройках зонам
        /// </summary>
        short[,] GetMask(int width, int height)
        {
            // Integer division: a 1920x1080 frame gives a 240x135 mask, and frames under 8 pixels
            // wide or high give an empty mask.
            var maskWidth = width / 8;
            var maskHeight = height / 8;

            var res = CreateMask(task.BlurZones, maskWidth, maskHeight);
            DilateMask(res, maskWidth, maskHeight, 3);

            return res;
        }

        static short[,] CreateMask(IEnumerable<BlurZone> blurZones, int maskWidth, int maskHeight)
        {
            var mask = new short[maskHeight, maskWidth];

            foreach(var zone in blurZones)
            {
                // Only the first two polygon points are used, as opposite corners of an
                // axis-aligned rectangle in the same 0..1 space as x and y below.
                var p1 = zone.PolygonPoints[0];
                var p2 = zone.PolygonPoints[1];

                var rect = new System.Windows.Rect(p1, p2);

                for(var row = 0; row < maskHeight; row++)
                {
                    // Each cell's top-left corner is normalized by the mask size; for example, row
                    // 67 of 135 gives y of about 0.496.
                    var y = (double)row / maskHeight;

                    for(var col = 0; col < maskWidth; col++)
                    {
                        var x = (double)col / maskWidth;
                        var pnt = new Point(x, y);

                        // Rect.Contains counts edges as inside, and zones only ever set cells to
                        // 1, so overlapping zones simply merge.
                        if(rect.Contains(pnt))
                        {
                            mask[row, col] = 1;
                        }
                    }
                }
            }

            return mask;
        }

        static void DilateMask(short[,] mask, int maskWidth, int maskHeight, short kernelSize)
        {
            // Neighbors are read from this unchanged copy, so cells set during this pass do not
            // spread any further in the same call.
            var res = new short[maskHeight, maskWidth];
            Array.Copy(mask, res, mask.Length);

            for (var row = 0; row < maskHeight; row++)
            {
                for (var col = 0; col < maskWidth; col++)
                {
                    var pixelInZone = false;

                    for (var i = 0; i < kernelSize; i++)
                    {
                        // Offsets run from -1 to kernelSize-2, so with kernelSize 3 each cell
                        // checks its 3x3 neighborhood.
                        var sequenceRow = row + i - 1;
                        for (var j = 0; j < kernelSize; j++)
                        {
                            var sequenceColumn = col + j - 1;

                            // Neighbors outside the mask are skipped, not counted as set.
                            if (ArrayNotOutOfBounds(maskWidth, maskHeight, sequenceRow, sequenceColumn))
                            {
                                if (res[sequenceRow, sequenceColumn] > 0)
                                    pixelInZone = true;
                            }
                        }
                    }
                    mask[row, col] = (short) (pixelInZone ? 1 : 0);
                }
            }
        }

        static bool ArrayNotOutOfBounds(int width, int height, int row, int col)
        {
            if (row < 0 || col < 0)
                return false;

            if (row >= height)
                return false;

            return col < width;
        }
    }
}
