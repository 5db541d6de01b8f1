/*
 * Reads the archived frame at a face event's time and turns it into a bitmap. It then cuts out the
 * face region from the event's fractional coordinates, scales that crop so its shorter side is 100
 * pixels, and wraps it as a FaceTemplate. When no frame is found, ReadFrameBitmap yields null and
 * the following steps throw into the same catch. Every failure is logged and ends as a null
 * result, so callers must check for null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ArchiveSearch;
using ArchiveQueries;
using ArchiveQueries;

namespace FaceStorage
{
    internal static class FaceImageExtractor
    {
        public static FaceTemplate ExtractFaceJpeg(Gardalor.Common.IArchiveService archive, FaceRecognition.Events.FaceDetectedNotifyEvent faceEvent, Guid channelId)
        {
            FaceTemplate frame = null;
            try
            {
                // The using disposes only the full archived frame; the cropped bitmap is handed on
                // to FrameImageFactory.
                using (var source = ReadFrameBitmap(archive, faceEvent, channelId))
                {
                    var faceRect = GetFaceRect(source, faceEvent);
                    // The template gets default(DateTime) as its time rather than the event or
                    // frame time.
                    frame = FrameImageFactory.FromBitmap(CropAndScale(source, faceRect), default(DateTime));
                }
            }
            catch (Exception e)
            {
                Diagnostics2.ErrorLogger.LogError(e, "Failed to get face image");
            }

            return frame;
        }

        /// <summary>
        /// The face event is passed here as a RawEvent, and only its EventTime is used, as the
        /// archive lookup key. If the archive gives no local time, the event time is stamped on the
        /// frame instead.
        /// </summary>
        private static Bitmap ReadFrameBitmap(Gardalor.Common.IArchiveService archive, Gardalor.RealTimeFrameProviding.RawEvent rawEvent, Guid channelId)
        {
            if (!archive.TryGetFrame(channelId, rawEvent.EventTime, out int width, out int height, out int stride, out int frameType,
                out byte[] imageBytes,
                out DateTime? localTime))
            {
                return null;
            }

            var time = localTime ?? rawEvent.EventTime;
            var fr = new FaceTemplate(width, height, imageBytes, time, frameType, stride);
            return BitmapConverter.ToBitmap(fr);
        }

        /// <summary>
        /// FaceLeft, FaceTop, FaceWidth and FaceHeight are fractions of the frame size, and the
        /// rectangle is clamped to the frame. Example: a 1000-wide frame with FaceLeft 0.9 and
        /// FaceWidth 0.2 gives X 900 and Width 200, which is cut to 100. A negative X is moved to 0
        /// without shrinking the width.
        /// </summary>
        private static Rectangle GetFaceRect(Image s, FaceRecognition.Events.FaceDetectedNotifyEvent f)
        {
            Rectangle faceRect = new Rectangle
            {
                X = (int) (f.FaceLeft * s.Width),
                Y = (int) (f.FaceTop * s.Height),
                Width = (int) (f.FaceWidth * s.Width),
                Height = (int) (f.FaceHeight * s.Height)
            };
            if (faceRect.X < 0)
                faceRect.X = 0;
            if (faceRect.Y < 0)
                faceRect.Y = 0;
            if (faceRect.X + faceRect.Width > s.Width)
                faceRect.Width = s.Width - faceRect.X;
            if (faceRect.Y + faceRect.Height > s.Height)
                faceRect.Height = s.Height - faceRect.Y;
            return faceRect;
        }

        /// <summary>
        /// Takes the larger of the two scale factors, so the shorter side becomes 100 and the
        /// aspect ratio is kept. Example: an 80x50 face gives 1.25 and 2.0, so 2.0 wins and the
        /// output is 160x100.
        /// </summary>
        private static Bitmap CropAndScale(Image s, Rectangle faceRect)
        {
            double scaleCoefX = 100.0 / faceRect.Width;
            double scaleCoefY = 100.0 / faceRect.Height;
            double scaleCoef = scaleCoefX > scaleCoefY ? scaleCoefX : scaleCoefY;
            int w = (int) (faceRect.Width * scaleCoef);
            int h = (int) (faceRect.Height * scaleCoef);
            var bm = new Bitmap(w, h);
            using (var grp = Graphics.FromImage(bm))
            {
                // SourceCopy writes pixels straight over the new bitmap instead of blending them
                // with its empty background.
                grp.CompositingMode = CompositingMode.SourceCopy;
                grp.CompositingQuality = CompositingQuality.HighQuality;
                grp.InterpolationMode = InterpolationMode.HighQualityBicubic;
                grp.SmoothingMode = SmoothingMode.HighQuality;
                grp.PixelOffsetMode = PixelOffsetMode.HighQuality;
                var destRect = new Rectangle(0, 0, bm.Width, bm.Height);
                grp.DrawImage(s, destRect, faceRect, GraphicsUnit.Pixel);
            }

            return bm;
        }
    }
}
