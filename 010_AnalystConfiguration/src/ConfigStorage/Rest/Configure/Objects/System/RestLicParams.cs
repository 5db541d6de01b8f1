/*
 * Holds per-feature channel counts as nullable integers. RestServer uses one instance for the
 * total counts and another for the used counts.
 */
using System;

namespace ConfigStorage.Rest.Configure.Objects.System
{
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestLicParams
    {
        public int? Channels;
        public int? SoundChannels;
        public int? PtzChannels;
        public int? FaceRecognitionChannels;
        public int? PlateRecognCompleteChannels;
        public int? PlateRecognLightChannels;
        public int? PeopleCounterChannels;
        public int? ReservedChannels;
    }
}
