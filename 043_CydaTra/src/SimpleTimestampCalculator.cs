/*
 * Returns a timestamp of zero for every frame, ignoring the frame time.
 */
using System;

namespace CydaTra
{
    public class SimpleTimestampCalculator : TimestampCalculator
    {
        public override long CalcTimestamp(DateTime frame)
        {
            return 0;
        }
    }
}
