using System;

namespace ServerCore
{
    public class wuT5yX3gAX6NPdRUsOQ8
    {
    }
}
