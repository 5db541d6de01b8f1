using System.Collections.Generic;
using System.Linq;

namespace Logging
{
    /// <summary>A name not among the used ones: the name itself, else the name with the first free number in the suffix format (" ({0})": "a (1)").</summary>
    public static class UniqueNameFormatter
    {
        public static string GetUniqueName(string name, IEnumerable<string> usedNames, string suffixFormat)
        {
            var used = new HashSet<string>(usedNames ?? Enumerable.Empty<string>());
            if (!used.Contains(name))
                return name;
            var number = 1;
            while (used.Contains(name + string.Format(suffixFormat, number)))
                number++;
            return name + string.Format(suffixFormat, number);
        }
    }
}
