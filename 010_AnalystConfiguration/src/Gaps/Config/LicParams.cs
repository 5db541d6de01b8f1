using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class LicParams
    {
        // <gen>
        public int MaxCameras { get; set; }
        public int MaxSoundChannels { get; set; }
        public int MaxPTZChannels { get; set; }
        public int MaxPlateRecognChannels { get; set; }
        public int MaxAutoMarshalChannels { get; set; }
        public int MaxPeopleCntChannels { get; set; }
        public int MaxReservedChannels { get; set; }
        public bool IsLicenseParamsChanged(LicParams licParams) { throw new NotImplementedException(); }
        public bool IsVideoWallDisabled { get; set; }
        public int MaxFaceRecognDatabaseSize { get; set; }
        // </gen>
    }
}
