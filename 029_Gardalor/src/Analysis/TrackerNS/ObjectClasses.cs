using System;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Object classes of the old (stored) tracker settings; Smoke is read as the neural smoke class.
    /// </summary>
    [Serializable]
    [Flags]
    public enum ObjectClasses
    {
        Nothing = 0,
        Person = 1,
        Vehicle = 2,
        Misc = 4,
        Animal = 8,
        Smoke = 16
    }
}
