using System;

namespace ServerCore
{
    public class CycledFileKeeper<T>
    {
    }
}
