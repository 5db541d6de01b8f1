using System;
using System.Collections.Generic;

namespace Gardalor.Archiving
{
   public enum ArchiveDbDataType
    {
        // <gen>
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
        // </gen>
    }
}
