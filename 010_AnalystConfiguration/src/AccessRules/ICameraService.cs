using System;
using System.Collections.Generic;

namespace AccessRules
{
    public interface ICameraService
    {
        RecordModeController GetRecordModeController();
    }

    /// <summary>Sends the recording-mode commands of a camera.</summary>
    public abstract class RecordModeController
    {
        public abstract void SetRecordMode(object recordModeCommand, int priority);
    }
}
