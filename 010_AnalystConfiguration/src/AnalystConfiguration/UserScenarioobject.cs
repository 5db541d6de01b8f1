using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
    public class UserScenarioobject
    {
    }
}
