/*
 * Converts frames between the SDK FrameFormat.Frame and the native RasterImage, and offers helpers
 * on three-byte pixel data and on rectangle and point structs. The pixel helpers address a byte as
 * row times the image's urOmmJaQajC() plus column times 3, while FromNativeFrame packs rows
 * tightly. The geometry helpers map between FloatRect, ShortRectPair and System.Windows.Rect, some
 * of them scaling by image size.
 */
using System;
using System.Windows;

namespace Analysis.Bricks.Interop
{
    using Analysis.Base;
    using Analysis.Bricks;
    using MacroscopSdk;
    using System.Drawing;

    public static class FrameConverter
    {
        public static RasterImage ToNativeFrame(FrameFormat.Frame frame)
        {
            return new RasterImage(frame.R0yJBAGeUJZ(), frame.yWRJBfJAlO0(), frame.fieJBZUDgb3(), frame.vnVJB0quWTK(), (ulong)frame.bVgJBiyYhJW().Ticks);
        }
        public static FrameFormat.Frame FromNativeFrame(RasterImage image)
        {
            // The output has no row padding: each row is cpxmfwKia0O() * 3 bytes, while source
            // rows are urOmmJaQajC() bytes apart. With 2 pixels per row and a stride of 8, byte 5
            // of row 1 is read at 13 and written at 11.
            byte[] byteData = new byte[image.cpxmfwKia0O() * image.IokmmYonAoh() * 3];
            int num1 = 0;
            int num2 = 0;
            int num3 = image.cpxmfwKia0O() * 3;
            for (int index1 = 0; index1 < image.IokmmYonAoh(); ++index1)
            {
                for (int index2 = 0; index2 < num3; ++index2)
                {
                    num2 = index1 * image.urOmmJaQajC() + index2;
                    num1 = index1 * image.cpxmfwKia0O() * 3 + index2;
                    byteData[num1] = image.R9CmmoHoJ28(num2);
                }
            }
            // PxNmmPj5L4j() is taken as DateTime ticks, matching ToNativeFrame, which passes the
            // frame time's Ticks.
            return new FrameFormat.Frame(image.cpxmfwKia0O(), image.IokmmYonAoh(), byteData, new System.DateTime((long)image.PxNmmPj5L4j()), 24, 0);
        }
        public static void CopyRegion(RasterImage target, RasterImage source, System.Windows.Rect region)
        {
            // Region coordinates are fractions of the target size and are truncated, so Left 0.25
            // on a 640-wide target gives column 160. The same pixel coordinates index the source
            // with its own stride, so the source must reach at least as many rows and columns as
            // the region does.
            int left = (int)(region.Left * target.cpxmfwKia0O());
            int top = (int)(region.Top * target.IokmmYonAoh());
            int right = (int)(region.Right * target.cpxmfwKia0O());
            int bottom = (int)(region.Bottom * target.IokmmYonAoh());
            int num1;
            int num2 = 0;
            for (int index1 = top; index1 < bottom; ++index1)
            {
                for (int index2 = left; index2 < right; ++index2)
                {
                    num2 = index1 * source.urOmmJaQajC() + index2 * 3;
                    num1 = index1 * target.urOmmJaQajC() + index2 * 3;
                    target.GJGmmWP8H4D(num1, source.R9CmmoHoJ28(num2));
                    target.GJGmmWP8H4D(num1 + 1, source.R9CmmoHoJ28(num2 + 1));
                    target.GJGmmWP8H4D(num1 + 2, source.R9CmmoHoJ28(num2 + 2));
                }
            }
        }
        public static byte MaxChannelValue(RasterImage image)
        {
            int num1 = image.cpxmfwKia0O();
            int num2 = image.IokmmYonAoh();
            int num3 = 0;
            // The maximum starts at 0, so an image with no pixels returns 0.
            byte num4 = 0;
            for (int index1 = 0; index1 < num2; ++index1)
            {
                for (int index2 = 0; index2 < num1; ++index2)
                {
                    num3 = index1 * image.urOmmJaQajC() + index2 * 3;
                    byte num5 = image.R9CmmoHoJ28(num3);
                    if (num5 > num4)
                        num4 = num5;
                    byte num6 = image.R9CmmoHoJ28(num3 + 1);
                    if (num6 > num4)
                        num4 = num6;
                    byte num7 = image.R9CmmoHoJ28(num3 + 2);
                    if (num7 > num4)
                        num4 = num7;
                }
            }
            return num4;
        }
        public static float ExpandRange(float start, float middle, float factor)
        {
            // Maps factor linearly, so 0 gives start, 0.5 gives middle and 1 gives 2 * middle -
            // start. With start 10 and middle 20, factor 1 gives 20 + 20 * 0.5 = 30.
            float num1 = (middle - start) * 2f;
            float num2 = factor - 0.5f;
            return middle + num1 * num2;
        }
        public static FloatPoint[] ToPointArray(PointList list)
        {
            int length = list.YHtmmNEhToN();
            FloatPoint[] result = new FloatPoint[length];
            for (int i = 0; i < length; i++)
                result[i] = list.fTSmmz7b0mJ(i);
            return result;
        }
        public static ShortRectPair MakeScaledBounds(FloatRect bounds, int width, int height)
        {
            // Center goes into Size and Extent into Offset, each scaled by the image size and
            // truncated to short, so a center of 0.5 on width 640 gives 320. The unchecked cast
            // wraps values above 32767.
            return new ShortRectPair { Size = new ShortSize { N4smm0c0jdq = (short)(bounds.Center.Ha9mmemU8Qd * width), p8fmmVCqw6M = (short)(bounds.Center.fdCmmisCrIF * height) }, Offset = new ShortOffset { Left = (short)(bounds.Extent.Width * width), Top = (short)(bounds.Extent.Height * height) } };
        }
        public static ShortSize ScaleSize(FloatPoint point, int width, int height)
        {
            return new ShortSize { N4smm0c0jdq = (short)(point.Ha9mmemU8Qd * width), p8fmmVCqw6M = (short)(point.fdCmmisCrIF * height) };
        }
        public static System.Windows.Rect ToRect(ShortRectPair pair)
        {
            // Size fields become X and Y and Offset fields become width and height, and Rect
            // throws if either of those is negative.
            return new System.Windows.Rect((double)pair.Size.N4smm0c0jdq, (double)pair.Size.p8fmmVCqw6M, (double)pair.Offset.Left, (double)pair.Offset.Top);
        }
        public static FloatRect FromRect(System.Windows.Rect rect)
        {
            // Copies the values unscaled, unlike MakeScaledBounds.
            return new FloatRect { Center = new FloatPoint { Ha9mmemU8Qd = (float)rect.X, fdCmmisCrIF = (float)rect.Y }, Extent = new FloatSize { Width = (float)rect.Width, Height = (float)rect.Height } };
        }
    }
}
