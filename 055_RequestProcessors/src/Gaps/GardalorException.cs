using System;

namespace Gardalor
{
    public class GardalorException
    {
    }
}
