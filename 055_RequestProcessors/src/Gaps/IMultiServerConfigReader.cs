using System;

namespace ServerCore
{
    public interface IMultiServerConfigReader
    {
    }
}
