/*
 * Compares two objects structurally by reflecting over their public instance properties.
 * DeepEquals skips ignored names and checks each remaining property. Arrays go to ArraysEqual,
 * which compares lengths and then each element through DeepEquals. Nulls and strings use
 * object.Equals, other reference values recurse, and value types use Equals. The first difference
 * returns false, and neither root may be null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mp4Boxes
{
    internal class ObjectComparer
    {
        public static bool DeepEquals<T>(T obj1,
            T obj2, params string[] ignore) where T : class
        {
            if (obj1 == null)
            {
                throw new ArgumentNullException(nameof(obj1));
            }
            if (obj2 == null)
            {
                throw new ArgumentNullException(nameof(obj2));
            }

            // Boxed value types reach this point when T is object, as with array elements passed
            // in from ArraysEqual.
            if (obj1 is ValueType && obj2 is ValueType)
            {
                return obj1.Equals(obj2);
            }

            // Properties come from obj1's runtime type and are also read from obj2, so obj2 has to
            // be an instance of that type.
            var type = obj1.GetType();

            // Names must match property names exactly and apply only at this level, because the
            // recursive calls below pass no ignore list.
            var ignoreList = new List<string>(ignore);

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (ignoreList.Contains(property.Name))
                    continue;

                var value1 =
                    type.GetProperty(property.Name, property.PropertyType).GetValue(obj1, null);
                var value2 =
                    type.GetProperty(property.Name, property.PropertyType).GetValue(obj2, null);

                if (value1 is Array)
                {
                    if (!ArraysEqual(value1, value2))
                    {
                        return false;
                    }
                    continue;
                }
                if (value1 == null || value2 == null || value1 is string)
                {
                    if (!object.Equals(value1, value2))
                    {
                        return false;
                    }
                    continue;
                }
                if (!(value1 is ValueType))
                {
                    // Nulls and strings are handled above; other nested references recurse.
                    if (!DeepEquals(value1, value2))
                    {
                        return false;
                    }
                    continue;
                }

                if (!value1.Equals(value2))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool ArraysEqual<T>(T first,
                                           T second)
            where T : class
        {
            var array1 = first as Array;
            var array2 = second as Array;

            if (array1 == null || array2 == null)
            {
                throw new ArgumentException("Arguments must be arrays");
            }
            if (array1.Length != array2.Length)
            {
                return false;
            }

            // Each element pair goes through DeepEquals, so a null element throws
            // ArgumentNullException and boxed value-type elements are compared with Equals.
            for (var i = 0; i < array1.Length; i++)
            {
                if (!DeepEquals(array1.GetValue(i), array2.GetValue(i)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
