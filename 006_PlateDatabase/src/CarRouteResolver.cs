/*
 * Maps a request path to the handler that serves it, creating a fresh handler per call with the
 * shared lookup proxy and serializer. A regex splits the path into a first-level name and an
 * optional second one. "cars" and "cars-groups" lead to a collection handler when there is no
 * second part, or to an item handler when it parses as a Guid. "carconfig" resolves only without a
 * second part, and anything else returns false with a null handler.
 */
using System;
using System.Text.RegularExpressions;
using Framework;

namespace PlateDatabase
{
    internal class CarRouteResolver : IRestRouter, ICarQueryBase
    {
        public CarRouteResolver(
            ICarLookup plateRecognitionProxy,
            IJsonSerializer jsonSerializer)
        {
            _jsonSerializer = jsonSerializer;
            _plateRecognitionProxy = plateRecognitionProxy;
        }

        public bool TryGetResource(string route, out IRestResource routeHandler)
        {
            routeHandler = null;

            // The pattern is unanchored, so it matches /api/... anywhere in the route and ignores
            // segments after the second. With no match, both group values are empty strings and
            // the method returns false. For example, "/api/cars-groups" gives first "cars-groups"
            // and an empty second.
            var match = RouteRegex.Match(route);
            var firstLevelResourceName = match.Groups["firstLevelResourceName"].Value;
            var secondLevelResourceName = match.Groups["secondLevelResourceName"].Value;
            if (firstLevelResourceName == "cars")
            {
                return TryGetCarsRouteHandler(secondLevelResourceName, out routeHandler);
            }
            if (firstLevelResourceName == "cars-groups")
            {
                return TryGetGroupsRouteHandler(secondLevelResourceName, out routeHandler);
            }
            if (firstLevelResourceName == "carconfig" && string.IsNullOrEmpty(secondLevelResourceName))
            {
                routeHandler = new ModulesConfigurationHandler(_plateRecognitionProxy);
                return true;
            }
            return false;
        }
        private bool TryGetCarsRouteHandler(string secondLevelResourceName, out IRestResource routeHandler)
        {
            routeHandler = null;
            if (string.IsNullOrEmpty(secondLevelResourceName))
            {
                routeHandler = new CarsResource(_plateRecognitionProxy, _jsonSerializer);
                return true;
            }

            // A second segment that is neither empty nor a Guid, such as "/api/cars/abc", resolves
            // to nothing.
            if (Guid.TryParse(secondLevelResourceName, out Guid carId))
            {
                routeHandler = new CarResource(_plateRecognitionProxy, _jsonSerializer, carId);
                return true;
            }

            return false;
        }

        private bool TryGetGroupsRouteHandler(string secondLevelResourceName, out IRestResource routeHandler)
        {
            routeHandler = null;
            if (string.IsNullOrEmpty(secondLevelResourceName))
            {
                routeHandler = new CarGroupsHandler(_plateRecognitionProxy, _jsonSerializer);
                return true;
            }

            if (Guid.TryParse(secondLevelResourceName, out Guid groupId))
            {
                routeHandler = new CarGroupResource(_plateRecognitionProxy, _jsonSerializer, groupId);
                return true;
            }

            return false;
        }
        private readonly IJsonSerializer _jsonSerializer;
        private readonly ICarLookup _plateRecognitionProxy;
        /// <summary>
        /// Hyphens are allowed in segments so that "cars-groups" and hyphenated Guids each match as
        /// a single segment.
        /// </summary>
        private static readonly Regex RouteRegex = new Regex(@"\/api\/(?<firstLevelResourceName>[\w_-]+)(\/(?<secondLevelResourceName>[\w_-]+))?", RegexOptions.IgnoreCase);
    }
}
