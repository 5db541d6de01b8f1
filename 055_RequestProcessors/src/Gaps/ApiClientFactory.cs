using System;

namespace ServerCore
{
    public class ApiClientFactory
    {
    }
}
