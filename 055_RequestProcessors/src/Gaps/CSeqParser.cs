using System;

namespace Logging
{
    public class CSeqParser
    {
    }
}
