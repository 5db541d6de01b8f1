using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ConfigStorage.Rest.Configure.Objects.System
{
    [Serializable]

    public class GridTypesHelper
    {
        /// <summary>The cells of a grid type named by its columns and rows (p3x3: 9); a type without cells (None) has 0.</summary>
        public static int TypeCapacity(dynamic gridType)
        {
            var size = Regex.Match(gridType.ToString(), @"^p(\d+)x(\d+)$");
            return size.Success ? int.Parse(size.Groups[1].Value) * int.Parse(size.Groups[2].Value) : 0;
        }
    }
}
