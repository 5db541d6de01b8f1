using System;
using System.Collections.Generic;

namespace Gardalor.Archiving
{
   public enum ArchiveDbDataType
    {
        BOOL,
        INT,
        REAL,
        FLOAT,
        Date,
        String,
        GUID,
        BLOB,
        CLOB,
        UNKNOWN,
    }
}
