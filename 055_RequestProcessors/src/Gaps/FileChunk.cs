using System;

namespace ServerCore
{
    public class FileChunk
    {
    }
}
