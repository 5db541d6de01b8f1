using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class ConfigStorageRequestAttribute : Attribute
    {
    }
}
