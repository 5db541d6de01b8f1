using System;
using System.Collections.Generic;

namespace AccessRules
{
    public interface IAnalyticsPlanProvider
    {
    }
}
