/*
 * Rotates and flips an image in place to match its EXIF orientation tag (274); an image without
 * that tag is left unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ColorTools
{
    public static class ImageOrientation
    {
        public static void ApplyExifRotation(Image image)
        {
            // Property exists
            if (!System.Linq.Enumerable.Contains(image.PropertyIdList, 274))
                return;

            // Reads the tag's first two bytes as an unsigned 16-bit value in the machine's byte
            // order; any value outside 1 to 8 selects no change.
            var orientation = (int)BitConverter.ToUInt16(image.GetPropertyItem(274).Value, 0);
            var rotateFlip = RotateFlipType.RotateNoneFlipNone;
            switch (orientation)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                case 4:
                    rotateFlip = RotateFlipType.Rotate180FlipNone;
                    break;
                case 5:
                case 6:
                    rotateFlip = RotateFlipType.Rotate90FlipNone;
                    break;
                case 7:
                case 8:
                    rotateFlip = RotateFlipType.Rotate270FlipNone;
                    break;
            }
            // Mirrored orientations add a horizontal flip by OR-ing enum values: orientation 5
            // gives Rotate90FlipNone | RotateNoneFlipX, that is Rotate90FlipX, and orientation 2
            // gives the flip alone.
            if (orientation == 2 || orientation == 4 || orientation == 5 || orientation == 7)
                rotateFlip |= RotateFlipType.RotateNoneFlipX;

            if (rotateFlip != RotateFlipType.RotateNoneFlipNone)
                image.RotateFlip(rotateFlip);
        }
    }
}
