using System;
using System.Collections.Generic;

namespace AccessRules
{
    public interface ICameraService
    {
        // <gen>
        RecordModeController TRE56refPUp();
        // </gen>
    }

    /// <summary>Sends the recording-mode commands of a camera.</summary>
    public abstract class RecordModeController
    {
        public abstract void WCM586nXWQ2(object recordModeCommand, int priority);
    }
}
