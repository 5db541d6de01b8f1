using System;
using System.Collections.Generic;

namespace Gardalor
{
    public class FrameRef
    {
    }
}
