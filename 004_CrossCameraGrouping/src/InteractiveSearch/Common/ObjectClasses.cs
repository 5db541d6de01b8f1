/*
 * Bitwise flag enum of object kinds; Person | Vehicle gives 3.
 */
using System;

namespace InteractiveSearch.Common
{
    [Flags]
    [Obsolete("Leaving for compatibility")]
    public enum ObjectClasses
    {
        Nothing = 0,
        Person = 1,
        Vehicle = 2,
        Misc = 4
    }
}
