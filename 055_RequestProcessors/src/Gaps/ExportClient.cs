using System;

namespace ServerCore
{
    public class ExportClient
    {
    }
}
