using System;

namespace ServerCore
{
    public class ntC63O37kRCCb315vN0i
    {
    }
}
