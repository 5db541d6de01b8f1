using System;

namespace ServerCore
{
    public interface ISubject
    {
    }
}
