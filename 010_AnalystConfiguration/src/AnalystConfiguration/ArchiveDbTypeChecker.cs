/*
 * Decides whether a condition value, passed as an object, has a CLR type that fits a given archive
 * column type. MatchesDbType picks the accepted types for each ArchiveDbDataType and tests them
 * with exact `is` checks. For GUID columns it also accepts a string that the Guid type converter
 * can parse.
 */
namespace AnalystConfiguration
{
    using System;
    using System.ComponentModel;
    using Gardalor.Archiving;

    internal class ArchiveDbTypeChecker
    {
        /// <summary>
        /// Returns false for UNKNOWN and for any unlisted enum value. It also returns false for a
        /// null value in every case, because `is` is false on null. A boxed value matches only its
        /// own type: a boxed int 5 passes INT but fails REAL, which tests only long, double and
        /// float.
        /// </summary>
        public bool MatchesDbType(object operationConditionValue, ArchiveDbDataType archiveDbDataType)
        {
            switch (archiveDbDataType)
            {
                case ArchiveDbDataType.BOOL:
                    {
                        return IsNeededType<bool>(operationConditionValue);
                    }

                case ArchiveDbDataType.INT:
                    {
                        return IsNeededType<long>(operationConditionValue) || IsNeededType<int>(operationConditionValue);
                    }

                case ArchiveDbDataType.REAL:
                    {
                        // REAL is matched against double and float, as well as long.
                        return IsNeededType<long>(operationConditionValue) ||
                               IsNeededType<double>(operationConditionValue) ||
                               IsNeededType<float>(operationConditionValue);
                    }

                case ArchiveDbDataType.FLOAT:
                    {
                        return IsNeededType<double>(operationConditionValue);
                    }

                case ArchiveDbDataType.Date:
                    {
                        return IsNeededType<DateTime>(operationConditionValue);
                    }

                case ArchiveDbDataType.String:
                    {
                        return IsNeededType<string>(operationConditionValue);
                    }

                case ArchiveDbDataType.GUID:
                    {
                        // Accepts either a Guid instance or a string holding the text form of a
                        // Guid. A string that fails to convert yields false rather than an
                        // exception.
                        return IsNeededType<Guid>(operationConditionValue) ||
                               IsParsibleType<Guid>(operationConditionValue);
                    }

                case ArchiveDbDataType.BLOB:
                    {
                        return IsNeededType<byte[]>(operationConditionValue);
                    }

                case ArchiveDbDataType.CLOB:
                    {
                        return IsNeededType<string>(operationConditionValue) ||
                               IsNeededType<Char[]>(operationConditionValue);
                    }

                case ArchiveDbDataType.UNKNOWN:
                default:
                    {
                        return false;
                    }
            }
        }

        private static bool IsNeededType<T>(object value)
        {
            return value is T;
        }

        /// <summary>
        /// Returns false at once for non-string input, and reports any exception from the converter
        /// as false.
        /// </summary>
        private bool IsParsibleType<T>(object value)
        {
            var s = value as string;
            if (s == null)
            {
                return false;
            }

            try
            {
                return TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(s) is T;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
