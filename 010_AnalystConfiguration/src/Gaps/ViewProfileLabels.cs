using System;
using System.Collections.Generic;

namespace LocalizationResources
{
   public enum ViewProfileLabels
    {
        // <gen>
        DefaultServerNames,
        DefaultNameTemplate,
        GetText,
        Localize,
        // </gen>
    }
}
