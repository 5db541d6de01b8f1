/*
 * Cuts the recognized plate out of the archived frame nearest the event time and scales it to
 * cover at least 150x50 pixels. GetPlateImage fetches the frame as a bitmap, turns the event's box
 * into a padded pixel rectangle clamped to the image, draws a scaled crop, and converts the crop
 * back to an ArchiveFrame. Any exception is logged and null is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Gardalor.RealTimeFrameProviding;
using AppEnvironment;
using AutoVPRSPlugin;
using Framework;
using Replication;

namespace PlateDatabase
{
    internal sealed class PlateImageProvider
    {
        public static ArchiveFrame GetPlateImage(ChannelInfoSource notifier, PlateRecognizedEvent rawEvent, Guid channelId)
        {
            ArchiveFrame image = null;
            try
            {
                using (var fullBmp = TryGetImage(notifier, rawEvent, channelId))
                {
                    var recRect = GetDrawingRectangle(fullBmp, rawEvent);
                    // Both the crop and the full bitmap are disposed after conversion; the
                    // resulting frame carries a default timestamp.
                    using (var plateBmp = GetPlateCutBmp(fullBmp, recRect))
                        image = BitmapFrameConverter.TryGetArchiveFrame(plateBmp, default(DateTime));
                }
            }
            catch (Exception e)
            {
                LogHelper.Logger.Error(e, "Failed to get plate image");
            }

            return image;
        }

        private static Bitmap TryGetImage(ChannelInfoSource notifier, RawEvent rawEvent, Guid channelId)
        {
            byte[] frame;
            DateTime? timeFactIfDifferent;

            if (!notifier.GetFrame(channelId, rawEvent.EventTime, out var width,
                out var height, out var numchannels,
                out var quality, out frame, out timeFactIfDifferent,
                Gardalor.Archiving.ArchiveFrameSearchDirection.Closest))
            {
                return null;
            }

            // When the archive reports a different actual time for the closest frame, that time is
            // used instead of the event time.
            var image = new ArchiveFrame(width, height, frame, timeFactIfDifferent ?? rawEvent.EventTime,
                quality, numchannels);

            return ArchiveFrameConverter.TryGetBitmap(image);
        }

        /// <summary>
        /// L, T, R and B are treated as fractions of the image width and height, and the box is
        /// padded by 10 pixels on each side. Example: L=0.5 and R=0.6 on a 1000-pixel-wide image
        /// give X=490 and Width=120.
        /// </summary>
        private static Rectangle GetDrawingRectangle(Image fullBmp, PlateRecognizedEvent recognizedEvent)
        {
            var recRect = new Rectangle
            {
                X = (int) (recognizedEvent.L * fullBmp.Width - 10),
                Y = (int) (recognizedEvent.T * fullBmp.Height - 10),
                Width = (int) ((recognizedEvent.R - recognizedEvent.L) * fullBmp.Width + 20),
                Height = (int) ((recognizedEvent.B - recognizedEvent.T) * fullBmp.Height + 20)
            };

            if (recRect.X < 0)
                recRect.X = 0;
            if (recRect.Y < 0)
                recRect.Y = 0;
            // The width and height are trimmed so the rectangle ends inside the image.
            if (recRect.X + recRect.Width > fullBmp.Width)
                recRect.Width = fullBmp.Width - recRect.X;
            if (recRect.Y + recRect.Height > fullBmp.Height)
                recRect.Height = fullBmp.Height - recRect.Y;
            return recRect;
        }

        private static Bitmap GetPlateCutBmp(Image fullBmp, Rectangle recRect)
        {
            // find the multiplier that makes the image cover at least 150x50
            double multiplier = 150.0 / recRect.Width > 50.0 / recRect.Height
                ? 150.0 / recRect.Width
                : 50.0 / recRect.Height;

            // compute new image dimensions
            int scaledImageX = (int) (recRect.Width * multiplier);
            int scaledImageY = (int) (recRect.Height * multiplier);

            // create the new bitmap
            var scaledBitmap = new Bitmap(scaledImageX, scaledImageY);

            // scale the image
            using (var graphics = Graphics.FromImage(scaledBitmap))
            {
                // SourceCopy writes the source pixels directly rather than blending them with the
                // blank bitmap.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                var destRect = new Rectangle(0, 0, scaledBitmap.Width, scaledBitmap.Height);
                graphics.DrawImage(fullBmp, destRect, recRect, GraphicsUnit.Pixel);
            }

            return scaledBitmap;
        }
    }
}
