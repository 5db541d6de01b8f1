using System;

namespace Gardalor.Config
{
    public class FlowTimeCorrector
    {
    }
}
