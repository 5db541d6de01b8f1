using System;

namespace ServerCore
{
    public interface IRequestProcessorLocator
    {
    }
}
