using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class GenerateAlarmAction
    {
    }
}
