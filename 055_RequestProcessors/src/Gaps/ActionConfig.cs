using System;

namespace ServerCore
{
    public class ActionConfig
    {
    }
}
