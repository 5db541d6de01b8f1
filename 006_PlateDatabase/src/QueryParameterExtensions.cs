/*
 * Reads the paging and filter query parameters, applying defaults when a parameter is absent.
 */
using Gardalor.Rest.Exceptions;
using Framework;

namespace PlateDatabase
{
    internal static class QueryParameterExtensions
    {
        public static int GetOffset(this IQueryParameters parameters)
        {
            // An absent offset means 0. A present negative value is rejected.
            if (parameters.HasParameter("offset"))
            {
                var offset = parameters.GetIntParameter("offset");
                if (offset < 0)
                {
                    throw new RestParsingException("Incorrect value of parameter \"offset\"");
                }

                return offset;
            }
            return 0;
        }

        public static int GetPortion(this IQueryParameters parameters)
        {
            // An absent portion means 1000. Zero is accepted; only negative values are rejected.
            if (parameters.HasParameter("portion"))
            {
                var portion = parameters.GetIntParameter("portion");
                if (portion < 0)
                {
                    throw new RestParsingException("Incorrect value of parameter \"portion\"");
                }

                return portion;
            }

            return 1000;
        }

        public static string GetFilter(this IQueryParameters parameters)
        {
            // An absent filter returns an empty string, which the collection handler treats as no
            // filter.
            if (!parameters.HasParameter("filter"))
            {
                return string.Empty;
            }
            return parameters.GetStringParameter("filter");
        }
    }
}
