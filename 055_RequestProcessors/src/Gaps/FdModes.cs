using System;

namespace Logging
{
    public enum FdModes
    {
    }
}
