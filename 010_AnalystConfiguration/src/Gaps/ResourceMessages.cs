using System;
using System.Collections.Generic;

namespace LocalizationResources
{
   public enum ResourceMessages
    {
        // <gen>
        StorageErrors,
        StorageMessages,
        ReceiveConfigError,
        ReceivedConfigIsNull,
        SaveServerPortError,
        SaveServerTimeZoneError,
        SavePlatformInformationError,
        SaveServerDataError,
        ReceiveStorageStatusError,
        ReceivedStorageStatusIsNull,
        ReceiveServerDataError,
        ReceivedServerDataIsNull,
        ReceiveVideowallConfigError,
        ReceivedVideowallConfigIsNull,
        ConfigChangedByAnotherClient,
        DemoModeIdentifiersChangeForbidden,
        // </gen>
    }
}
