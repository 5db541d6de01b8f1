using System;

namespace MacroscopSdk
{
    /// <summary>
    /// Marks a class as a server function.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ServerFunctionAttribute : Attribute
    {
    }
}
