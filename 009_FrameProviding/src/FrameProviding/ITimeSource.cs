/*
 * Puts getting a timestamp behind one method that returns a DateTime.
 */
using System;

namespace FrameProviding
{
    public interface ITimeSource
    {
        DateTime GetTimestamp();
    }
}
