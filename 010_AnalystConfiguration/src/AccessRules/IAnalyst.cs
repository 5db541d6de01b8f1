using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace AccessRules
{
    public interface IAnalyst
    {
        string GetSettingsJson(AnalystConfigHolder settings, SerializerBase serializer);
        AnalystConfigHolder ParseSettingsJson(String sentData, AnalystConfigHolder settings, SerializerBase serializer);
    }
}
