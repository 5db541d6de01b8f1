using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IUIEnvironment
    {
    }
}
