using System;

namespace Logging
{
    public class ClientDataAttribute : Attribute
    {
    }
}
