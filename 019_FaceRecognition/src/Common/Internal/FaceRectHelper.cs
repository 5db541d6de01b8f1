/*
 * Geometry on normalized rectangles, where 0 to 1 spans a frame or region. One method maps a face
 * from region into frame coordinates and enlarges it about its center. The other two turn a
 * normalized rectangle into a pixel box or a square crop for a given frame size.
 */
using System;
using System.Windows;
using Rectangle = System.Drawing.Rectangle;

namespace FaceRecognition.Common.Internal
{
	public static class FaceRectHelper
	{
		public static Rect GetExpandedFaceRect(Rect roiNormalized, Rect faceNormalized, double faceBoundingBoxMultiplier = 1.5, bool keepHorizontalProportion = false)
		{
			// Places the face in frame coordinates: region X 0.5 with width 0.5 and face X 0.2
			// give 0.6.
			var oldRoiFaceBoundingBox = new Rect(faceNormalized.X * roiNormalized.Width + roiNormalized.X, faceNormalized.Y * roiNormalized.Height + roiNormalized.Y,
				roiNormalized.Width * faceNormalized.Width, roiNormalized.Height * faceNormalized.Height);

			// Width-to-height ratio of the unexpanded face, used only when
			// keepHorizontalProportion is set.
			var proportion = roiNormalized.Width * faceNormalized.Width / (roiNormalized.Height * faceNormalized.Height);

			var newX = faceNormalized.X * roiNormalized.Width + roiNormalized.X;
			var newY = faceNormalized.Y * roiNormalized.Height + roiNormalized.Y;
			var newW = roiNormalized.Width * faceNormalized.Width;
			var newH = roiNormalized.Height * faceNormalized.Height;

			// Увеличиваем рамку лица в N раза с сохранением центра
			newX -= 0.5 * newW * (faceBoundingBoxMultiplier - 1);
			// With multiplier 1.5, X 0.4 and width 0.2 become X 0.35 and width 0.3; the center
			// stays at 0.5.
			newY -= 0.5 * newH * (faceBoundingBoxMultiplier - 1);
			newW *= faceBoundingBoxMultiplier;
			newH *= faceBoundingBoxMultiplier;

			// Clipping trims both sides equally to keep the center: X -0.05 with width 0.3 becomes
			// X 0 with width 0.2.
			if (newX < 0)
			{
				newW += 2 * newX;
				newX = 0;
			}
			if (newY < 0)
			{
				newH += 2 * newY;
				newY = 0;
			}

			// The far edge works the same way: X 0.8 with width 0.3 becomes X 0.9 with width 0.1,
			// keeping center 0.95.
			if (newX + newW > 1)
			{
				var widthOut = newX + newW - 1;
				newX += widthOut;
				newW -= widthOut * 2;
			}
			if (newY + newH > 1)
			{
				var heightOut = newY + newH - 1;
				newY += heightOut;
				newH -= heightOut * 2;
			}

			if (!keepHorizontalProportion) return new Rect(newX, newY, newW, newH);
            
			// This is the width that matches the original ratio at the current height. The longer
			// side shrinks to that ratio and is recentered on the original face.
			var heightBrboxromHorizontalSize = newH * proportion;
			if (newW > heightBrboxromHorizontalSize)
			{
				var oldHeight = newH * proportion;

				newX = oldRoiFaceBoundingBox.X + oldRoiFaceBoundingBox.Width / 2 - oldHeight / 2;
				newW = oldHeight;
			}
			else if (heightBrboxromHorizontalSize > newW)
			{
				var oldWidth = newW / proportion;

				newY = oldRoiFaceBoundingBox.Y + oldRoiFaceBoundingBox.Height / 2 - oldWidth / 2;
				newH = oldWidth;
			}

			return new Rect(newX, newY, newW, newH);
		}

		public static Rectangle ToPixelRectangle(Rect normalizedRect, int width, int height)
		{
			// The casts truncate: (0.25, 0.5, 0.5, 0.25) on 640x480 gives (160, 240, 320, 120).
			return new Rectangle(
				(int)(normalizedRect.X * width),
				(int)(normalizedRect.Y * height),
				(int)(normalizedRect.Width * width),
				(int)(normalizedRect.Height * height));
		}

		public static Rect ToSquareRect(Rect normalizedRect, int width, int height)
		{
			// Keeps the longer pixel side and sets the other side to its length, centered on the
			// original. A negative start is raised to 0 and the length is cut at the far frame
			// edge, so the result may not be square near edges. On 100x100, (0.1, 0.2, 0.5, 0.2)
			// gives (0.1, 0.05, 0.5, 0.5).
			var horizontalWidth = normalizedRect.Width * width;
			var horizontalHeight = normalizedRect.Height * height;
			if (horizontalWidth > horizontalHeight)
			{
				var horVerticalCenter = normalizedRect.Y * height + horizontalHeight / 2;
				var horX = Math.Max(0, horVerticalCenter - horizontalWidth / 2);
				var horW = horX + horizontalWidth > height ? height - horX : horizontalWidth;
				return new Rect(normalizedRect.X, horX / height, horizontalWidth / width, horW / height);
			}
			else
			{
				var horVerticalCenter = normalizedRect.X * width + horizontalWidth / 2;
				var horX = Math.Max(0, horVerticalCenter - horizontalHeight / 2);
				var horW = horX + horizontalHeight > width ? width - horX : horizontalHeight;
				return new Rect(horX / width, normalizedRect.Y, horW / width, horizontalHeight / height);
			}
		}
    }
}
