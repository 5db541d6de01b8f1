using System;

namespace ServerCore
{
    public class ErrorLogger
    {
    }
}
