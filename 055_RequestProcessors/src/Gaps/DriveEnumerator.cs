using System;

namespace ServerCore
{
    public class DriveEnumerator
    {
    }
}
