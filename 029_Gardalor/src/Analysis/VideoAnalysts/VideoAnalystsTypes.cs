namespace Gardalor.Analysis.VideoAnalysts
{
    using System;

    /// <summary>
    /// Declared [Flags], so several failures can be reported at once. For example, InitializeFailed
    /// | GpuNotFound is 12. There is no zero member, so a default value of 0 has no name.
    /// </summary>
    [Flags]
    public enum AnalystStatusCodes
    {
        NotInstalled = 1,
        LoadResourceFailed = 2,
        InitializeFailed = 4,
        GpuNotFound = 8,
        // No failure (039).
        Ok = 0
    }

    /// <summary>
    /// Declared [Flags]. For example, Person | Vehicle is 3. The Description strings are dotted
    /// keys rather than plain display text.
    /// </summary>
    [Flags]
    public enum DetectionClasses
    {
        Nothing = 0,
        [System.ComponentModel.Description("Plugins.Tracking.People")]
        Person = 1,
        [System.ComponentModel.Description("GUI.Tracker.AlertCommonControl.VehicleCategories")]
        Vehicle = 2,
        Misc = 4,
        [System.ComponentModel.Description("Plugins.InteractiveSearch.Filters.AnimalCategory")]
        Animal = 8,
        // Smoke classes the tracking settings declare: old settings' smoke is read as the neural one.
        Smoke = 16,
        NN_Smoke = 32
    }
}
