using System;

namespace Gardalor
{
    public class RtspResult
    {
    }
}
