using System;

namespace ServerCore
{
    public class AutoUpdateStatusResponse
    {
    }
}
