using System;

namespace ServerCore
{
    public interface IFrame
    {
    }
}
