using System;

namespace RequestProcessors
{
    public class PtzCommand
    {
    }
}
