using System;
using System.Collections.Generic;

namespace ConfigStorage.Rest.Configure.Objects.Channels.PeopleCounting
{
    [Serializable]

    public class AlertSettings
    {
        public AlertSettings()
        {
        }

        public AlertSettings(object peopleCounting)
        {
            PeopleCounting = peopleCounting;
        }

        public object PeopleCounting { get; set; }

    }
}
