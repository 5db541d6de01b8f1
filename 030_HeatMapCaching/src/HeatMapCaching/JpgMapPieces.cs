/*
 * Builds a report image from a chain of layers: each ReportLayer links to the next, Compose asks
 * each layer that is not skipped to refresh its Image, and the bitmaps are painted onto one
 * another with the head layer on top. ArchiveFrameLayer supplies a frame fetched from the archive
 * at the midpoint of the requested window, with its three colour channels made equal. The
 * motion-map layer's criteria decide whether the window falls inside its schedule. When the
 * schedule match, the archive frame or the motion map is missing, Compose adds a translucent box
 * of localized text. Rotation for both image layers comes from the channel settings, and
 * ApplyRotation turns a 1×1 placeholder into null, which Compose reads as a missing frame.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
using LocalizedTexts;

namespace HeatMapCaching
{
    /// <summary>
    /// Layer whose Image is one archive frame for the channel and time window in its QueryCriteria;
    /// the frame is fetched only when the request changes, and a failure yields a 1×1 bitmap that
    /// becomes a null Image after rotation.
    /// </summary>
    public class ArchiveFrameLayer : ReportLayer
    {
        private readonly Gardalor.Common.IArchiveService archiveClient;

        /// <summary>
        /// Used here only to look up the channel's rotation mode through GetRotationMode.
        /// </summary>
        private readonly Gardalor.Common.ISystemConfiguration bitmapRenderer;

        private QueryCriteria request;

        /// <summary>
        /// Kept apart from isDirty: UpdateImage clears isDirty on every call, but only this flag
        /// causes a new archive fetch, so repeated composes reuse the cached frame.
        /// </summary>
        private bool needsReload;

        /// <summary>
        /// May be null; GetArchiveRange then returns a range covering all DateTime values.
        /// </summary>
        private readonly ArchiveIntervalReader intervalReader;

        private readonly Guid backgroundEventGuid = new Guid("FD3429DE-17BF-40E6-B30D-B1B04811926A");

        /// <summary>
        /// needsReload starts set, so the first UpdateImage fetches a frame.
        /// </summary>
        public ArchiveFrameLayer(Gardalor.Common.IArchiveService client, ArchiveIntervalReader reader,
            Gardalor.Common.ISystemConfiguration renderer, ReportLayer next, QueryCriteria criteria)
        {
            nextLayer = next;
            archiveClient = client;
            intervalReader = reader;
            bitmapRenderer = renderer;
            request = criteria;
            needsReload = true;
        }

        /// <summary>
        /// Null is ignored and an unchanged request keeps the cached frame; any other criteria mark
        /// the layer both dirty and due for a new fetch.
        /// </summary>
        public void UpdateRequest(QueryCriteria criteria)
        {
            if (criteria != null)
            {
                if (criteria != request)
                {
                    request = criteria;
                    isDirty = true;
                    needsReload = true;
                }
            }
        }

        /// <summary>
        /// Converts the request's start and end to UTC and fetches and rotates a frame only when
        /// needsReload is set; isDirty is cleared either way.
        /// </summary>
        protected override void UpdateImage()
        {
            if (needsReload)
            {
                DateTime utcFrom = request.StartTime.ToUniversalTime();
                DateTime utcTo = request.EndTime.ToUniversalTime();
                Image = GetArchiveFrame(utcFrom, utcTo, request.ChannelId);
                Gardalor.Config.RotationModes rotationMode = ReportLayer.GetRotationMode(bitmapRenderer, request.ChannelId);
                // Rotation turns a 1×1 placeholder into null, which Compose treats as a missing
                // archive frame.
                Image = ReportLayer.ApplyRotation(Image, rotationMode);
                needsReload = false;
            }
            isDirty = false;
        }

        /// <summary>
        /// Queries archive intervals within one day either side of the timestamp and spans from the
        /// first entry's StartArchiveDateTime to the last entry's EndArchiveDateTime; null when
        /// nothing is found, which makes the caller return a 1×1 bitmap.
        /// </summary>
        private ArchiveTimeRange GetArchiveRange(Guid channelId, DateTime timeStamp)
        {
            DateTime dateTime = DateTime.MinValue;
            DateTime dateTime2 = DateTime.MaxValue;
            var typeId = default(Guid);
            if (intervalReader == null)
            {
                return new ArchiveTimeRange(channelId, dateTime, dateTime2, typeId);
            }

            var list = new List<Guid>
            {
                channelId
            };
            // Example: a timestamp of noon on the 10th queries from noon on the 9th to noon on the
            // 11th.
            DateTime date = timeStamp.AddDays(-1.0);
            DateTime date2 = timeStamp.AddDays(1.0);
            var result = intervalReader.D8Z5rt3w9VB(list, date, date2).Result;
            if (result.Count == 0)
            {
                return null;
            }

            return new ArchiveTimeRange(channelId, result[0].StartArchiveDateTime,
                result[result.Count - 1].EndArchiveDateTime, typeId);
        }

        /// <summary>
        /// Takes the window midpoint, holds it inside the archive range, fetches a frame and
        /// converts it; a missing range, a window outside the range or any exception gives a 1×1
        /// bitmap.
        /// </summary>
        private Bitmap GetArchiveFrame(DateTime utcFrom, DateTime utcTo, Guid channelId)
        {
            try
            {
                // Example: 10:00 to 12:00 gives 11:00; the seconds are halved as a double, so a
                // window with an odd number of seconds yields a midpoint on a half second.
                DateTime timeStamp = utcFrom.AddSeconds((utcTo - utcFrom).TotalSeconds / 2.0);
                var serviceFieldDataChannelDurationInfo = GetArchiveRange(channelId, timeStamp);
                if (serviceFieldDataChannelDurationInfo == null)
                {
                    return new Bitmap(1, 1);
                }

                // The timestamp is held between cjv34YP4oDg() and XUk37nq4UXq() before the frame
                // is requested.
                if (timeStamp > serviceFieldDataChannelDurationInfo.XUk37nq4UXq())
                {
                    timeStamp = serviceFieldDataChannelDurationInfo.XUk37nq4UXq();
                }

                if (timeStamp < serviceFieldDataChannelDurationInfo.cjv34YP4oDg())
                {
                    timeStamp = serviceFieldDataChannelDurationInfo.cjv34YP4oDg();
                }

                archiveClient.TryGetFrame(channelId, timeStamp, out var width, out var height, out _, out var stride, out var data,
                    out _, Gardalor.Archiving.ArchiveFrameSearchDirection.Near);
                // A frame is fetched, but it is dropped when the archive range does not overlap the
                // requested window.
                if (utcFrom > serviceFieldDataChannelDurationInfo.XUk37nq4UXq() ||
                    utcTo < serviceFieldDataChannelDurationInfo.cjv34YP4oDg())
                {
                    return new Bitmap(1, 1);
                }

                return CreateBitmap(data, width, height, stride);
            }
            catch (Exception ex)
            {
                // The logger may be unset, hence the null-conditional call; after logging, control
                // falls through to the 1×1 result.
                ReportContext.GetLogger()?.f9y57Vlv7Ml(ex,
                    "Error when receiving an archive frame for a thermal card report.");
            }

            return new Bitmap(1, 1);
        }

        /// <summary>
        /// Builds a 24bpp bitmap in which all three channels of each pixel are equal, choosing the
        /// source layout from the stride.
        /// </summary>
        private Bitmap CreateBitmap(byte[] data, int width, int height, int stride)
        {
            PixelFormat format = PixelFormat.Format24bppRgb;
            int sourceRowStride = stride;
            // A stride of at most two bytes per pixel is read as one byte per pixel: each byte is
            // written three times and the row stride triples. Example: width 640 and stride 640
            // give 1920-byte rows.
            if (stride <= width * 2)
            {
                var expanded = new byte[data.Length * 3];
                int source = 0;
                int target = 0;
                while (source < data.Length)
                {
                    expanded[target] = data[source];
                    expanded[target + 1] = data[source];
                    expanded[target + 2] = data[source];
                    source++;
                    target += 3;
                }

                data = expanded;
                sourceRowStride *= 3;
            }
            else
            {
                format = PixelFormat.Format24bppRgb;
                // Otherwise three bytes per pixel are assumed and each pixel gets the truncated
                // mean of its bytes, e.g. 30, 60 and 91 average 60.33 and become 60; padding bytes
                // past width*3 in each row stay zero.
                var gray = new byte[data.Length];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int offset = y * stride + x * 3;
                        byte value = (byte) ((data[offset] + data[offset + 1] + data[offset + 2]) / 3.0);
                        gray[offset] = value;
                        gray[offset + 1] = value;
                        gray[offset + 2] = value;
                    }
                }
                data = gray;
            }

            // LockBits reports a stride padded to a multiple of four bytes, so it can differ from
            // the source stride.
            var bitmap = new Bitmap(width, height, format);
            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, format);
            // Copies row by row, never more than one row of the locked bitmap per source row.
            int rowBytes = Math.Min(sourceRowStride, bitmapData.Stride);
            for (int row = 0; row < height; row++)
            {
                int offset = row * sourceRowStride;
                // Rows are cut short when the data ends early, and copying stops once no bytes
                // remain.
                int count = Math.Min(rowBytes, data.Length - offset);
                if (count <= 0)
                {
                    break;
                }
                Marshal.Copy(data, offset, bitmapData.Scan0 + row * bitmapData.Stride, count);
            }
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }
    }

    /// <summary>
    /// Base of the layer chain: each layer holds an Image, a dirty flag and a link to the next
    /// layer, and Compose on the head layer merges them all.
    /// </summary>
    public abstract class ReportLayer : IDisposable
    {
        /// <summary>
        /// Link toward the bottom of the stack; the last layer's Image becomes the canvas in
        /// Compose.
        /// </summary>
        protected ReportLayer nextLayer;

        protected abstract void UpdateImage();

        public Bitmap Image;

        /// <summary>
        /// Starts true so that a new head layer renders on first use.
        /// </summary>
        protected bool isDirty = true;

        public ReportLayer GetNext()
        {
            return nextLayer;
        }

        /// <summary>
        /// Marking dirty matters only when this layer is the head, since Compose redraws later
        /// layers on every call.
        /// </summary>
        public void SetNext(ReportLayer next)
        {
            nextLayer = next;
            isDirty = true;
        }

        /// <summary>
        /// The head is refreshed only when it has no Image or is dirty, but every later layer is
        /// updated each time; images and bounds are filled in the same chain order and skip archive
        /// layers together, so their indices match.
        /// </summary>
        public Bitmap Compose(bool skipArchiveFrames)
        {
            var images = new List<Bitmap>();
            var bounds = new List<Rectangle>();
            if (Image == null || isDirty)
            {
                UpdateImage();
            }

            images.Add(Image);
            ReportLayer layer = nextLayer;
            // The flags are cleared by the checks below; archiveFrameIndex stays -1 when no
            // archive layer is included.
            bool hasMotionMap = true;
            bool hasArchiveFrame = true;
            bool inSchedule = true;
            int archiveFrameIndex = -1;
            while (layer != null)
            {
                if (skipArchiveFrames && layer is ArchiveFrameLayer)
                {
                    layer = layer.nextLayer;
                    continue;
                }

                layer.UpdateImage();
                Bitmap layerImage = layer.Image;
                images.Add(layerImage);
                if (layer is MotionMapLayer)
                {
                    MotionMapLayer motionMapLayer = (MotionMapLayer) layer;
                    if (motionMapLayer.GetMotionMap() == null)
                    {
                        hasMotionMap = false;
                    }

                    // Being out of schedule clears only the local variable; the list still holds
                    // the motion map image.
                    if (!IsWithinSchedule(motionMapLayer.GetRequest()))
                    {
                        inSchedule = false;
                        layerImage = null;
                    }
                }

                if (layer is ArchiveFrameLayer)
                {
                    // Records where the archive image sits so that an out-of-schedule result can
                    // remove it later; a null Image here means the layer produced a placeholder.
                    archiveFrameIndex = images.Count - 1;
                    if (layerImage == null)
                    {
                        hasArchiveFrame = false;
                    }
                }

                layer = layer.nextLayer;
            }

            // bounds[0] belongs to the head; each layer's bounds take the size reported by its
            // next layer, so all rectangles start at the origin.
            bounds.Add(GetBounds());
            layer = nextLayer;
            int maxWidth = 0;
            for (; layer != null; layer = layer.nextLayer)
            {
                if (skipArchiveFrames && layer is ArchiveFrameLayer)
                {
                    continue;
                }

                Rectangle rect = layer.GetBounds();
                bounds.Add(rect);
                if (rect.Width > maxWidth)
                {
                    maxWidth = rect.Width;
                }
            }

            string text = "";
            // One message is shown, checked in the order schedule, archive frame, motion map;
            // being out of schedule also drops the archive frame from the result.
            if (!(hasMotionMap && hasArchiveFrame && inSchedule))
            {
                if (!inSchedule)
                {
                    text = LocalizedStrings.ReportStrings.VWbvj0MxF7X();
                    if (archiveFrameIndex >= 0)
                    {
                        images[archiveFrameIndex] = null;
                    }
                }
                else if (!hasArchiveFrame)
                {
                    text = LocalizedStrings.ReportStrings.GZyvjAiVEIj();
                }
                else if (!hasMotionMap)
                {
                    text = LocalizedStrings.ReportStrings.E5TvjiIj9my();
                }

                var messageImage = new Bitmap(400, 60);
                // The box is centred on the widest layer bounds, 100 pixels down. Example:
                // maxWidth 1280 gives x = 640 - 200 = 440.
                var messageRect = new Rectangle(maxWidth / 2 - messageImage.Width / 2, 100, messageImage.Width, messageImage.Height);
                var textRect = new RectangleF(0f, 4f, messageRect.Width, messageRect.Height - 4);
                var font = new Font("Lucida Console", 12f, GraphicsUnit.Pixel);
                using (Graphics messageGraphics = Graphics.FromImage(messageImage))
                {
                    // Alpha 150 keeps the black box translucent over the layers beneath.
                    messageGraphics.Clear(Color.FromArgb(150, 0, 0, 0));
                    messageGraphics.DrawString(text, font, Brushes.White, textRect);
                }

                // Inserting at index 0 in both lists keeps them aligned and makes the message the
                // last thing drawn.
                images.Insert(0, messageImage);
                bounds.Insert(0, messageRect);
            }

            // The last layer's own bitmap is the canvas: the other images are drawn into it from
            // the bottom up, so the head and then the message end on top, and that bitmap is
            // returned.
            Bitmap result = images[images.Count - 1];
            for (int index = images.Count - 2; index >= 0; index--)
            {
                Bitmap bitmap = images[index];
                Rectangle destRect = bounds[index];
                // Null images, such as a removed archive frame, are skipped; with a null canvas
                // nothing is drawn and null is returned.
                if (bitmap == null || result == null)
                {
                    continue;
                }

                using Graphics graphics = Graphics.FromImage(result);
                graphics.DrawImage(bitmap, destRect);
            }

            return result;
        }

        /// <summary>
        /// True only when the request's local time-of-day span overlaps the schedule span and at
        /// least one allowed weekday falls inside the request.
        /// </summary>
        private bool IsWithinSchedule(QueryCriteria criteria)
        {
            int startMinutes = criteria.StartTime.ToLocalTime().Hour * 60 + criteria.StartTime.ToLocalTime().Minute;
            int endMinutes = criteria.EndTime.ToLocalTime().Hour * 60 + criteria.EndTime.ToLocalTime().Minute;
            // A span that ends at or before its start is taken to cross midnight. Example: 22:00
            // to 02:00 gives 1320 to 1560 minutes.
            if (endMinutes <= startMinutes)
            {
                endMinutes += 1440;
            }

            int scheduleStart = criteria.StartHour * 60 + criteria.StartMinute;
            int scheduleEnd = criteria.EndHour * 60 + criteria.IntervalMinutes;
            // Example: a request from 06:00 to 07:00 (360 to 420 minutes) fails here against a
            // schedule starting at 08:00 (480).
            if (endMinutes <= scheduleStart)
            {
                return false;
            }

            if (startMinutes >= scheduleEnd)
            {
                return false;
            }

            DateTime dateTime = criteria.StartTime.ToLocalTime();
            bool dayFound = false;
            // Looks for at least one allowed weekday, stepping a day at a time from the start to
            // before the end; no weekday list means every day (as in the archive query).
            while (dateTime < criteria.EndTime.ToLocalTime())
            {
                // Weekday numbers follow DayOfWeek, with Sunday as 0; a start at or after the end
                // never enters the loop, so the result is false.
                if (criteria.WeekDays == null || criteria.WeekDays.Contains((int) dateTime.DayOfWeek))
                {
                    dayFound = true;
                    break;
                }

                dateTime += TimeSpan.FromDays(1.0);
            }

            if (!dayFound)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes the rest of the chain first, recursively, and then this layer's Image; both
        /// branches end by disposing the Image.
        /// </summary>
        public void Dispose()
        {
            if (nextLayer != null)
            {
                nextLayer.Dispose();
                if (Image != null)
                {
                    Image.Dispose();
                }
            }
            else if (Image != null)
            {
                Image.Dispose();
            }
        }

        /// <summary>
        /// Gives an empty rectangle when there is no next layer or it has no Image yet.
        /// </summary>
        protected virtual Rectangle GetBounds()
        {
            if (nextLayer != null && nextLayer.Image != null)
            {
                return new Rectangle(0, 0, nextLayer.GetSize().Width, nextLayer.GetSize().Height);
            }

            return default;
        }

        /// <summary>
        /// The call passes down the chain until a layer that overrides it, such as SolidColorLayer,
        /// answers; an empty Size results if the chain ends without one.
        /// </summary>
        protected virtual Size GetSize()
        {
            if (nextLayer != null)
            {
                return nextLayer.GetSize();
            }

            return default;
        }

        /// <summary>
        /// Rotates in place and returns the same bitmap; null or 1×1 inputs become null, so
        /// placeholder frames read as missing, and modes other than the three listed leave the
        /// image unchanged.
        /// </summary>
        protected static Bitmap ApplyRotation(Bitmap bitmap, Gardalor.Config.RotationModes rotationMode)
        {
            if (bitmap == null || (bitmap.Width == 1 && bitmap.Height == 1))
            {
                return null;
            }

            switch (rotationMode)
            {
                case Gardalor.Config.RotationModes.By180Degree:
                    // Flipping on both axes equals a 180° rotation.
                    bitmap.RotateFlip(RotateFlipType.RotateNoneFlipXY);
                    break;
                case Gardalor.Config.RotationModes.By90AntiClockwiseDegree:
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
                case Gardalor.Config.RotationModes.By90ClockwiseDegree:
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
            }

            return bitmap;
        }

        /// <summary>
        /// Returns None for an unknown channel or an unlisted stream type; otherwise the rotation
        /// configured for the stream named by ArchiveStreamType.
        /// </summary>
        public static Gardalor.Config.RotationModes GetRotationMode(Gardalor.Common.ISystemConfiguration renderer, Guid channelId)
        {
            var videoChannelSettings = renderer.FindChannel(channelId);
            if (videoChannelSettings == null)
            {
                return Gardalor.Config.RotationModes.None;
            }

            switch (videoChannelSettings.ArchiveStreamType)
            {
                case Gardalor.StreamTypes.Main:
                    return videoChannelSettings.MainStreamRotationMode;
                case Gardalor.StreamTypes.Alternative:
                    return videoChannelSettings.AltStreamRotationMode;
                default:
                    return Gardalor.Config.RotationModes.None;
            }
        }
    }
}
