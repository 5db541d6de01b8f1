using System;

namespace ServerCore
{
    public class CameraStatistic
    {
    }
}
