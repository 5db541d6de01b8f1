/*
 * Turns a request path into a camera details handler. It matches /api/{entity}/{id}/..., parses
 * the id segment as a Guid and creates a handler only when the first entity name is "cameras".
 */
using System;
using System.Text.RegularExpressions;
using AccessRules;
using JetBrains.Annotations;

namespace AnalystConfiguration {
	internal class CameraRouteResolver : IRouteMatcher, IAccessRule
	{
		private readonly IAppServiceHost _serviceHost;

		public CameraRouteResolver(IAppServiceHost serviceHost) {
			_serviceHost = serviceHost;
		}

		public bool TryResolve(string path, [CanBeNull] out RestRequestHandler handler)
		{
			handler = null;
			// ReSharper disable once StringLiteralTypo
            const string pattern = @"\/api\/(?<entityNameFirstLevel>[\w_-]+)(\/(?<specificEntityIdFirstLevel>[\w_-]+)(\/(?<entityNameSecondLevel>[\w_-]+))?)?";
            var match = Regex.Match(path, pattern);
            var entityNameFirstLevel = match.Groups["entityNameFirstLevel"].Value;
            var specificEntityIdFirstLevel = match.Groups["specificEntityIdFirstLevel"].Value;
            // An empty or unmatched id segment counts as parsed and yields Guid.Empty, so
            // "/api/cameras" resolves to a handler for Guid.Empty; "/api/cameras/abc" fails here.
            if (!TryParseEntityId(specificEntityIdFirstLevel, out var cameraId))
            {
                return false;
            }

            if (entityNameFirstLevel != "cameras")
            {
                return false;
            }

            handler = new CameraDetailsRequest(cameraId, _serviceHost);
            return true;
        }

        private bool TryParseEntityId(string value, out Guid id)
        {
            id = Guid.Empty;
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            return Guid.TryParse(value, out id);
        }
    }
}
