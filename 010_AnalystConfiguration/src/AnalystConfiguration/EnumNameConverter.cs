/*
 * Maps between enum member names and their int values by scanning Enum.GetEnumValues, matching
 * names case-insensitively.
 */
using System;

namespace AnalystConfiguration
{
    class EnumNameConverter
    {
        public bool TryGetEnumValueByName(string name, Type enumType, out int val)
        {
            val = -1;

            foreach (Enum item in enumType.GetEnumValues())
                if (String.Equals(item.ToString(), name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Unboxing to int requires an enum whose underlying type is int; for example,
                    // the name "red" yields the value of a member Red.
                    val = (int)(object)item;
                    return true;
                }
            return false;

        }



        public bool TryGetEnumNameByValue(int val, Type enumType, out string name)
        {
            // On failure the name stays empty; when members share a value, the first one scanned
            // wins.
            name = String.Empty;
            foreach (Enum item in enumType.GetEnumValues())
            {
                string n = item.ToString();
                if ((int)(object)item == val)
                {
                    name = n;
                    return true;
                }
            }
            return false;

        }


    }
}
