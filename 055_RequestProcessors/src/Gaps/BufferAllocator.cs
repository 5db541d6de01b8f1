using System;

namespace Logging
{
    public class BufferAllocator
    {
    }
}
