using System;
using System.Collections.Generic;
using System.Reflection;

namespace AppEnvironment
{
    /// <summary>This part's assembly, whose request processors the module registers.</summary>
    [Serializable]
    public class AssemblyInfo
    {
        public static AssemblyName GetName() => typeof(AssemblyInfo).Assembly.GetName();
    }
}
