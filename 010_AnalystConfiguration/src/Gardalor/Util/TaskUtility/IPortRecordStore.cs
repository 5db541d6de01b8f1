using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace Gardalor.Util.TaskUtility
{
    public interface IPortRecordStore
    {
        bool HasChanges(CommonConfig config);
        void ApplyTo(CommonConfig config);
    }
}
