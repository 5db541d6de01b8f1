using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class UserBlockingService
    {
        public UserBlockingService()
        {
        }

        public UserBlockingService(Gardalor.Config.CommonConfigHolder commonConfigHolder, YlpCpC30jGW3GrFD3iyJ ylpCpC30jGW3GrFD3iyJ, MDXUE230CxxvLbFuxdbP mDXUE230CxxvLbFuxdbP)
        {
            CommonConfigHolder = commonConfigHolder;
            YlpCpC30jGW3GrFD3iyJ = ylpCpC30jGW3GrFD3iyJ;
            MDXUE230CxxvLbFuxdbP = mDXUE230CxxvLbFuxdbP;
        }

        public Gardalor.Config.CommonConfigHolder CommonConfigHolder { get; set; }
        public YlpCpC30jGW3GrFD3iyJ YlpCpC30jGW3GrFD3iyJ { get; set; }
        public MDXUE230CxxvLbFuxdbP MDXUE230CxxvLbFuxdbP { get; set; }

        /// <summary>Whether the config held names the user of these credentials as blocked (a name it does not know is no blocked user).</summary>
        public bool IsUserBlocked(Gardalor.AuthInfo authInfo)
        {
            Gardalor.Config.CommonConfig config = CommonConfigHolder?.VideowallConfigStore;
            var user = config?.GetUserByName(authInfo.UserName);
            return user != null && user.IsBlocked;
        }
    }
}
