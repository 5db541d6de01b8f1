using System;

namespace ServerCore
{
    public class DriveService
    {
    }
}
