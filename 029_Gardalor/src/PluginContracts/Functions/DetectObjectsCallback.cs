using System;

namespace MacroscopSdk
{
    /// <summary>
    /// Lets a function ask the server's detectors for the objects of a frame.
    /// </summary>
    public delegate object DetectObjectsCallback(Guid objectId, DetectorQuery query);
}
