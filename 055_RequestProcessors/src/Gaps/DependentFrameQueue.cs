using System;

namespace ServerCore
{
    public class DependentFrameQueue
    {
    }
}
