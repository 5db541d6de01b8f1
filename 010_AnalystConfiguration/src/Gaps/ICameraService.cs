using System;
using System.Collections.Generic;

namespace AccessRules
{
    public interface ICameraService
    {
        // <gen>
        void TRE56refPUp();
        // </gen>
    }
}
