using System;
using System.Collections.Generic;

namespace Gardalor.ActiveDirectory
{
    [Serializable]

    public class ActiveDirectoryGroup : Gardalor.Config.User
    {
    }
}
