using System;

namespace ServerCore
{
    public class ServerUpdateController
    {
    }
}
