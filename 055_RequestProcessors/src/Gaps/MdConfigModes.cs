using System;

namespace Logging
{
    public enum MdConfigModes
    {
    }
}
