/*
 * Splits a byte region into units that start at a boundary value, calls a handler once per unit
 * and returns how many units it reported. The search function finds boundaries and returns a
 * position or -1. Subclasses read the type byte after a boundary and decide which types start a
 * frame. Frame detection can switch to a mode that passes everything from a frame start to the
 * region end as one unit, or it can turn itself off.
 */
namespace Mp4Boxes
{
    public abstract class NalUnitSplitter
    {
        private bool detectFrameStarts = true;
        private int? optimizationTimer;
        private int frameStartCount;
        private bool optimizedMode;
        private readonly uint boundary;
        private readonly int boundarySize;
        private readonly System.Func<byte[], int, int, uint, int> search;
        private readonly bool boundaryInWholeMultipart;
            
        protected NalUnitSplitter(uint boundary, int samplesInSize, System.Func<byte[], int, int, uint, int> search, bool boundaryInWholeMultipart)
        {
            this.boundary = boundary;
            this.search = search;
            boundarySize = samplesInSize;
            this.boundaryInWholeMultipart = boundaryInWholeMultipart;
        }

        private void InvokeHandler(System.Action<byte[], int, int> handler, byte[] buffer, int offset, int count)
        {
            // Either the boundary bytes stay in the unit or the first boundarySize bytes are cut
            // off: a unit at 10 of length 20 with boundarySize 4 becomes offset 14, length 16.
            if (boundaryInWholeMultipart)
            {
                handler(buffer, offset, count);
            }
            else
            {
                handler(buffer, offset + boundarySize, count - boundarySize);
            }
        }

        private int SplitAll(System.Action<byte[], int, int> handler, byte[] buffer, int offset, int count)
        {
            int num = 0;
            int num2;
            // Bytes before the first boundary are never reported. Each unit runs to the next
            // boundary, or for the last one to the end of the region.
            for (int i = search(buffer, offset, count, boundary); i != -1; i = num2)
            {
                num2 = search(buffer, i + boundarySize, offset + count - i - boundarySize, boundary);
                if (num2 > 0)
                {
                    InvokeHandler(handler, buffer, i, num2 - i);
                }
                else
                {
                    InvokeHandler(handler, buffer, i, offset + count - i);
                }
                num++;
            }
            return num;
        }

        private int SplitWithFrameDetection(System.Action<byte[], int, int> handler, byte[] buffer, int offset, int count)
        {
            int num = 0;
            int i;
            int num3;
            for (i = search(buffer, offset, count, boundary); i != -1; i = num3)
            {
                int num2 = i + boundarySize;
                // A boundary that ends exactly at the region end has no type byte to read, so it
                // is not reported.
                if (num2 == offset + count)
                {
                    break;
                }
                int typeByte = ReadNalType(buffer[num2]);
                bool flag = false;
                if (IsFrameStart(typeByte))
                {
                    if (optimizedMode)
                    {
                        InvokeHandler(handler, buffer, i, offset + count - i);
                        num++;
                        return num;
                    }
                    flag = true;
                    // The post-increment compares the old count, so the timer is first consulted
                    // on the 62nd frame start. Once the timer also agrees, detection is turned off
                    // in favour of optimized mode.
                    if (frameStartCount++ > 60 && Timeouts.CheckTimeout(ref optimizationTimer, 15000d, false))
                    {
                        detectFrameStarts = false;
                        LogHelper.LogTrace("Optimized video parsing mode included");
                        optimizedMode = true;
                    }
                }
                num3 = search(buffer, i + boundarySize, offset + count - i - boundarySize, boundary);
                if (num3 > 0)
                {
                    // A frame start followed by another boundary in the same region turns
                    // detection off. If optimized mode was not set, later Split calls use
                    // SplitAll.
                    if (flag)
                    {
                        detectFrameStarts = false;
                        LogHelper.LogDebug("Unable to enable optimized video parsing mode");
                    }
                    InvokeHandler(handler, buffer, i, num3 - i);
                }
                else
                {
                    InvokeHandler(handler, buffer, i, offset + count - i);
                }
                num++;
            }
            return num;
        }

        protected abstract int ReadNalType(int typeByte);

        protected abstract bool IsFrameStart(int typeByte);

        public int Split(System.Action<byte[], int, int> _handler, byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new System.ArgumentNullException("buffer");
            }
            // The offset must lie inside the buffer, so an empty buffer always throws here.
            if (offset < 0 || offset >= buffer.Length)
            {
                throw new System.ArgumentOutOfRangeException("offset");
            }
            if (count < 0 || count + offset > buffer.Length)
            {
                throw new System.ArgumentOutOfRangeException("count");
            }
            if (detectFrameStarts || optimizedMode)
            {
                return SplitWithFrameDetection(_handler, buffer, offset, count);
            }
            return SplitAll(_handler, buffer, offset, count);
        }
    }
}
