/*
 * Lists the members of an enum whose integer value shares at least one set bit with a mask.
 */
using System;
using System.Collections.Generic;

namespace RequestProcessors
{
    internal static class EnumFlagsHelper
    {
        public static List<TEnum> GetFlaggedValues<TEnum>(int flags)
        {
            var result = new List<TEnum>();
            
            // With flags 5, only members valued 1 or 4 match. A member valued zero never matches.
            // The unboxing cast works only for int-backed enums.
            foreach (TEnum value in Enum.GetValues(typeof(TEnum)))
                if (((int)(object)value & flags) != 0)
                    result.Add(value);

            return result;
        }
    }
}
