using System;

namespace ServerCore
{
    public class ExportSettings
    {
    }
}
