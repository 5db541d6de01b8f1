/*
 * Reads typed values from a dictionary of raw query parameters and URL-decodes each value as it is
 * read. Missing names and unparsable values both surface as RestParsingException, which
 * RestHandlerBase turns into a 400 response.
 */
using System.Collections.Generic;
using System.Web;
using Gardalor.Rest.Exceptions;
using Logging;

namespace RequestProcessors
{
    public class QueryStringReader : IQueryParameters
    {
        private readonly Dictionary<string, string> parameters;

        public QueryStringReader(Dictionary<string, string> parameters)
        {
            this.parameters = parameters;
        }

        public bool HasParameter(string name)
        {
            return parameters.ContainsKey(name);
        }

        /// <summary>
        /// A missing name fails inside GetStringParameter with "was not found", while a present but
        /// non-numeric value such as abc fails here with "is incorrect". Decoding comes first, so
        /// %31%32 reads as 12.
        /// </summary>
        public int GetIntParameter(string name)
        {
            if (int.TryParse(GetStringParameter(name), out int value))
            {
                return value;
            }
            throw new RestParsingException("Parameter \"" + name + "\" is incorrect.");
        }

        public bool GetBoolParameter(string name)
        {
            if (bool.TryParse(GetStringParameter(name), out bool value))
            {
                return value;
            }
            throw new RestParsingException("Parameter \"" + name + "\" is incorrect.");
        }

        public string GetStringParameter(string name)
        {
            if (parameters.TryGetValue(name, out string value))
            {
                return HttpUtility.UrlDecode(value);
            }
            throw new RestParsingException("Parameter \"" + name + "\" was not found.");
        }
    }
}
