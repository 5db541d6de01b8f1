using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public class TRequest
    {
    }
}
