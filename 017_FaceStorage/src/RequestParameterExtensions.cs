/*
 * Reads the paging and filter query parameters with defaults. When the key is absent, offset falls
 * back to 0, portion to 1000 and filter to an empty string.
 */
using Gardalor.Rest.Exceptions;
using ArchiveQueries;

namespace FaceStorage
{
    internal static class RequestParameterExtensions
    {
        public static int GetOffset(this IRequestParameters parameters)
        {
            if (!parameters.HaveKey("offset"))
            {
                return 0;
            }

            var offset = parameters.GetInt("offset");
            // Negative offsets raise RestParsingException, while zero is accepted.
            if (offset < 0)
            {
                throw new RestParsingException("Incorrect value of parameter \"offset\"");
            }

            return offset;
        }

        public static int GetPortion(this IRequestParameters parameters)
        {
            if (!parameters.HaveKey("portion"))
            {
                return 1000;
            }

            var portion = parameters.GetInt("portion");
            // Zero passes this check, so a portion of 0 is allowed; only negative sizes are
            // rejected.
            if (portion < 0)
            {
                throw new RestParsingException("Incorrect value of parameter \"portion\"");
            }

            return portion;
        }

        public static string GetFilter(this IRequestParameters parameters)
        {
            if (!parameters.HaveKey("filter"))
            {
                return string.Empty;
            }

            return parameters.GetString("filter");
        }
    }
}
