using System;

namespace ServerCore
{
    public class UpdateSettings
    {
    }
}
