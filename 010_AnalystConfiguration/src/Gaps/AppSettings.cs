using Gardalor.Config;
using Gardalor.Config.XmlSerialization;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class AppSettings
    {
        // <gen>
        public XmlConfig GetLicenseInfo() { throw new NotImplementedException(); }
        public Settings GetSettings() { throw new NotImplementedException(); }
        public GeneralProjectOptions GetGeneralProjectOptions() { throw new NotImplementedException(); }
        public LicParams GetConfig() { return GetLicParams(); }
        public LicParams GetLicParams() { throw new NotImplementedException(); }
        // </gen>
    }
}
