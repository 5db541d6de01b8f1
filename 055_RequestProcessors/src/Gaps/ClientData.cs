using System;

namespace Logging
{
    public class ClientData
    {
    }
}
