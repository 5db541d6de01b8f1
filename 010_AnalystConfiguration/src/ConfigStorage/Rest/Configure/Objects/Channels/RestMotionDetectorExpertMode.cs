/*
 * Serializable enum, marked as a storage request, listing motion detector expert modes with
 * explicit values 0 to 2.
 */
using AccessRules;
using System;

namespace ConfigStorage.Rest.Configure.Objects.Channels
{
    [Serializable] 
    [ConfigStorageRequest]
    internal enum RestMotionDetectorExpertMode
    {
        DetectWithOptimizedRate = 0,
        DetectWithOptimizedRateAndOnlyIFrames = 1,
        DetectWithCustomDetectionFrameRate = 2
    }
}
