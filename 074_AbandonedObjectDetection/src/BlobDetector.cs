/*
 * Turns a per-pixel foreground map into a list of blob bounding boxes, and can draw them into a
 * debug image. DetectBlobs runs the stages in a fixed order. First it clears isolated pixels in
 * the caller's array. Then it stamps every remaining pixel as a square into a larger padded
 * buffer. A breadth-first flood fill labels the stamped cells into 4-connected components, and
 * each source pixel is looked up in that buffer to grow one box per label. The caller's array is
 * changed in place and ends up holding each foreground pixel's blob label.
 */
using System.Collections.Generic;
using System.Drawing;

namespace AbandonedObjectDetection
{
    internal static class BlobDetector
    {
        /// <summary>
        /// Half the side of the square stamped for each pixel. With 20, each foreground pixel
        /// becomes a 40 by 40 block, so pixels about 40 apart or closer on both axes fall into the
        /// same blob.
        /// </summary>
        private const int ExpansionPadding = 20;

        /// <summary>
        /// Input is row-major with srcWidth * srcHeight entries, and values above zero mean
        /// foreground. Boxes are normalized to the source size, so minLw and maxLw are fractions of
        /// the frame, not pixels.
        /// </summary>
        public static List<BoundingBox> DetectBlobs(
            int[] connectedComponentsInSrc,
            int srcWidth,
            int srcHeight,
            double minLw,
            double maxLw
        )
        {
            RemoveSparsePixels(connectedComponentsInSrc, srcWidth, srcHeight);
            var destinationBuffer = ExpandObjects(
                    connectedComponentsInSrc,
                    srcWidth,
                    srcHeight,
                    ExpansionPadding,
                    out var destinationWidth,
                    out var destinationHeight);

            // Labels run from 1 to objectsCount. ComputeBoundingBoxes relies on this to index its
            // box list by label minus one.
            var objectsCount = LabelConnectedComponents(
                ref destinationBuffer,
                destinationWidth,
                destinationHeight);

            // The filter compares areas, so both bounds are squared. A box 0.1 wide and 0.2 high
            // has area 0.02 and passes with minLw 0.1 (0.01) and maxLw 0.2 (0.04). A one-pixel
            // blob has zero extent and is dropped unless minLw is 0.
            var boundedObjectList = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(
                ComputeBoundingBoxes(
                    connectedComponentsInSrc,
                    destinationBuffer,
                    objectsCount,
                    destinationWidth,
                    srcWidth,
                    srcHeight,
                    ExpansionPadding),
                o => (o.Extent.Width * o.Extent.Height >= minLw * minLw &&
                    o.Extent.Width * o.Extent.Height <= maxLw * maxLw)
            ));

            return boundedObjectList;
        }

        /// <summary>
        /// Clears pixels with at most one foreground pixel, counting themselves, in the 4 by 4
        /// window from one pixel before to two after them on each axis. Each foreground pixel adds
        /// 0.04 to a 4 by 4 block of an accumulator padded by 4. The accumulator is read back at
        /// offset 2, where those windows line up.
        /// </summary>
        private static void RemoveSparsePixels(
            IList<int> srcMap,
            int srcWidth,
            int srcHeight
        )
        {
            var dstWidth = srcWidth + 4;
            var dstHeight = srcHeight + 4;
            var dstMap = new double[dstWidth * dstHeight];

            var srcIndex = 0;

            for (var i = 0; i < srcHeight; i++)
            {
                for (var j = 0; j < srcWidth; j++)
                {
                    if (srcMap[srcIndex] > 0)
                    {
                        for (var k = i; k < (i + 4); k++)
                        {
                            for (var m = j; m < (j + 4); m++)
                            {
                                var dstMapIndex = (k * dstWidth) + m;
                                dstMap[dstMapIndex] += 0.04;
                            }
                        }
                    }

                    srcIndex++;
                }
            }

            srcIndex = 0;
            for (var i = 0; i < srcHeight; i++)
            {
                for (var j = 0; j < srcWidth; j++)
                {
                    var addr1Offset = j + 2;
                    var addr1 = ((i + 2) * dstWidth) + addr1Offset;

                    // An isolated pixel reads 0.04 and is cleared. A pixel with a neighbour
                    // directly below reads 0.08 and stays. Background pixels are set to 0 again,
                    // which changes nothing.
                    if (dstMap[addr1] <= 0.04)
                    {
                        srcMap[srcIndex] = 0;
                    }

                    srcIndex++;
                }
            }
        }

        /// <summary>
        /// Stamps a 2*padding square of -1 into a zeroed buffer widened by 2*padding on each axis,
        /// with the square's top-left corner at the pixel's own coordinates. The square for (i, j)
        /// therefore covers (i + padding, j + padding), which is the cell ComputeBoundingBoxes
        /// reads later.
        /// </summary>
        private static int[] ExpandObjects(
            IList<int> map,
            int width,
            int height,
            int padding,
            out int expandedWidth,
            out int expandedHeight
        )
        {
            expandedWidth = width + 2 * padding;
            expandedHeight = height + 2 * padding;
            var expandedMap = new int[expandedWidth * expandedHeight];

            var startIndex = 0;
            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    if (map[startIndex] > 0)
                    {
                        for (var k = i; k < (i + 2 * padding); k++)
                        {
                            for (var m = j; m < (j + 2 * padding); m++)
                            {
                                var addr = (k * expandedWidth) + m;
                                expandedMap[addr] = -1;
                            }
                        }
                    }

                    startIndex += 1;
                }
            }

            return expandedMap;
        }

        /// <summary>
        /// Scans row-major and starts a new label at each cell still holding -1, so blobs are
        /// numbered in the order their first cell appears. Returns the label count, which is 0 when
        /// nothing was stamped.
        /// </summary>
        private static int LabelConnectedComponents(
            ref int[] connectedComponentInSrc,
            int width,
            int height
        )
        {
            var objectsCount = 0;

            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    var offset = i * width + j;

                    if (connectedComponentInSrc[offset] < 0)
                    {
                        objectsCount++;
                        FloodFill(connectedComponentInSrc, width, height, j, i, objectsCount);
                    }
                }
            }

            return objectsCount;
        }

        /// <summary>
        /// Breadth-first fill that uses a list as a FIFO queue: it reads the head, claims and
        /// appends its four neighbours, then removes the head. Cells are labelled when enqueued, so
        /// none enters the queue twice. Coordinates pass through a cast to short.
        /// </summary>
        private static void FloodFill(
            IList<int> conComponents,
            int width,
            int height,
            int ax,
            int ay,
            int region
        )
        {
            var queue = new List<GridCell>();
            var initialPoints = default(GridCell);
            initialPoints.X = (short)ax;
            initialPoints.Y = (short)ay;
            queue.Add(initialPoints);
            var control = queue;
            conComponents[ay * width + ax] = region;

            while (control.Count > 0)
            {
                var basicPoint = control[0];
                var north = default(GridCell);
                north.X = basicPoint.X;
                north.Y = (short)(basicPoint.Y - 1);
                var pNorth = north;

                if (IsSwitchable(conComponents, width, height, pNorth.X, pNorth.Y, region))
                {
                    control.Add(pNorth);
                }

                var east = default(GridCell);
                east.X = (short)(basicPoint.X + 1);
                east.Y = basicPoint.Y;
                var pEast = east;

                if (IsSwitchable(conComponents, width, height, pEast.X, pEast.Y, region))
                {
                    control.Add(pEast);
                }

                var south = default(GridCell);
                south.X = basicPoint.X;
                south.Y = (short)(basicPoint.Y + 1);
                var pSouth = south;

                if (IsSwitchable(conComponents, width, height, pSouth.X, pSouth.Y, region))
                {
                    control.Add(pSouth);
                }

                var west = default(GridCell);
                west.X = (short)(basicPoint.X - 1);
                west.Y = basicPoint.Y;
                var pWest = west;

                if (IsSwitchable(conComponents, width, height, pWest.X, pWest.Y, region))
                {
                    control.Add(pWest);
                }

                control.RemoveAt(0);
            }
        }

        /// <summary>
        /// Returns true only for an in-bounds cell holding exactly -1, and claims that cell for
        /// region as a side effect.
        /// </summary>
        private static bool IsSwitchable(
            IList<int> conComponents,
            int width,
            int height,
            int x,
            int y,
            int region)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return false;
            }

            var connectedComponentIndex = y * width + x;
            var isSearchingLocus = conComponents[connectedComponentIndex];

            if (isSearchingLocus != -1)
            {
                return false;
            }

            conComponents[connectedComponentIndex] = region;
            return true;
        }

        /// <summary>
        /// Builds one box per label from the source pixels, not the stamped squares, so the padding
        /// does not enlarge boxes. A box starts at sentinel position (-1, -1). Its first pixel sets
        /// the position with zero extent, and later pixels stretch the edges. Pixels at columns 10
        /// and 30 of a 100-wide frame give X 0.1 and Width 0.2.
        /// </summary>
        private static IEnumerable<BoundingBox> ComputeBoundingBoxes(
            IList<int> srcMap,
            IReadOnlyList<int> labels,
            int objectsCount,
            int expandedWidth,
            int srcWidth,
            int srcHeight,
            int padding)
        {
            var boxes = new List<BoundingBox>();

            for (var n = 0; n < objectsCount; n++)
            {
                boxes.Add(new BoundingBox { Position = new Position { X = -1f, Y = -1f } });
            }

            var srcIndex = 0;
            for (var i = 0; i < srcHeight; i++)
            {
                for (var j = 0; j < srcWidth; j++)
                {
                    var expandedColumn = j + padding;
                    // This lands on the centre of the square stamped for this pixel, so it always
                    // carries this pixel's label.
                    var expandedIndex = (i + padding) * expandedWidth + expandedColumn;

                    if (srcMap[srcIndex] > 0)
                    {
                        // Overwrites the caller's map with the blob label.
                        srcMap[srcIndex] = labels[expandedIndex];
                        var boxIndex = labels[expandedIndex] - 1;
                        var relX = (double)j / srcWidth;
                        var relY = (double)i / srcHeight;
                        var box = boxes[boxIndex];

                        if (box.Position.X < 0f && box.Position.Y < 0f)
                        {
                            boxes[boxIndex] = new BoundingBox
                            {
                                Position = new Position { X = (float)relX, Y = (float)relY },
                                Extent = new Extent { Width = 0f, Height = 0f }
                            };
                            box = boxes[boxIndex];
                        }

                        // Each edge update builds a new box and re-reads it, so the next
                        // comparison sees the changed values. Moving the left edge adds the
                        // distance moved to Width, so the right edge stays put.
                        if (relX < box.Position.X)
                        {
                            boxes[boxIndex] = new BoundingBox
                            {
                                Position = new Position { X = (float)relX, Y = box.Position.Y },
                                Extent = new Extent { Width = (float)(box.Extent.Width + box.Position.X - relX), Height = box.Extent.Height }
                            };
                            box = boxes[boxIndex];
                        }

                        if (relX > box.Extent.Width + box.Position.X)
                        {
                            boxes[boxIndex] = new BoundingBox
                            {
                                Position = new Position { X = box.Position.X, Y = box.Position.Y },
                                Extent = new Extent { Width = (float)(relX - box.Position.X), Height = box.Extent.Height }
                            };
                            box = boxes[boxIndex];
                        }

                        if (relY < box.Position.Y)
                        {
                            boxes[boxIndex] = new BoundingBox
                            {
                                Position = new Position { X = box.Position.X, Y = (float)relY },
                                Extent = new Extent { Width = box.Extent.Width, Height = (float)(box.Extent.Height + box.Position.Y - relY) }
                            };
                            box = boxes[boxIndex];
                        }

                        if (relY > box.Extent.Height + box.Position.Y)
                        {
                            boxes[boxIndex] = new BoundingBox
                            {
                                Position = new Position { X = box.Position.X, Y = box.Position.Y },
                                Extent = new Extent { Width = box.Extent.Width, Height = (float)(relY - box.Position.Y) }
                            };
                        }
                    }

                    srcIndex++;
                }
            }

            return boxes;
        }

        /// <summary>
        /// Paints pixels with component value above zero red on a bitmap sized and formatted like
        /// frameWithMask. It then outlines each box after converting its normalized coordinates to
        /// pixels by multiplying by the frame size and truncating.
        /// </summary>
        public static void SaveBlobFrame(
            ImageInfo frameWithMask,
            int[] connectedComponents,
            List<BoundingBox> rects,
            long finallyIindex

        )
        {
            var srcFrameWidth = frameWithMask.GetWidth();
            var srcFrameHeight = frameWithMask.GetHeight();
            var backBmp = BitmapFactory.CreateBitmap(
                srcFrameWidth,
                srcFrameHeight,
                frameWithMask.GetPixelFormat());

            for (var i = 0; i < srcFrameHeight; i++)
            {
                for (var j = 0; j < srcFrameWidth; j++)
                {
                    var connectedComponentsIndex = i * srcFrameWidth + j;

                    if (connectedComponents[connectedComponentsIndex] > 0)
                    {
                        backBmp.SetPixel(j, i, Color.Red);
                    }
                }
            }

            var baseDrawing = Graphics.FromImage(backBmp);

            foreach (var item in rects)
            {
                var o = item;
                baseDrawing.DrawRectangle(
                new Pen(Color.BlueViolet),
                new Rectangle(
                (int)(o.Position.X * srcFrameWidth),
                (int)(o.Position.Y * srcFrameHeight),
                (int)(o.Extent.Width * srcFrameWidth),
                (int)(o.Extent.Height * srcFrameHeight)));
            }

            // The name is the index zero-padded to five digits, so calls with the same index
            // overwrite one file.
            backBmp.Save($@"c:\temp\1\{finallyIindex:D5}fr.png");
            backBmp.Dispose();
        }
    }
}
