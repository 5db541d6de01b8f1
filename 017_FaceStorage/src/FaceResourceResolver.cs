/*
 * Maps request paths onto REST handlers for faces, face groups and the faces module configuration.
 * TryGetResource uses a regex to split the path into a first segment and an optional second
 * segment after /api/, then dispatches on the first segment. An empty second segment selects a
 * collection handler and a GUID selects a single-item handler. Every handler receives the injected
 * catalog, and all but the configuration handler also get the configuration store.
 */
using System;
using System.Text.RegularExpressions;
using ArchiveQueries;

namespace FaceStorage
{
    internal class FaceResourceResolver : IApiResourceResolver, ICatalogSource
    {
        /// <summary>
        /// The pattern is unanchored and case-insensitive, so it finds the first /api/ anywhere in
        /// the string. The segment class includes the hyphen, which lets faces-groups be captured
        /// whole instead of stopping at faces.
        /// </summary>
        private static readonly Regex CommandRegex = new Regex(
            @"\/api\/(?<firstLevelResourceName>[\w_-]+)(\/(?<secondLevelResourceName>[\w_-]+))?",
            RegexOptions.IgnoreCase);

        private readonly IFaceCatalog _catalog;
        private readonly ConfigurationStore _configurationStore;

        public FaceResourceResolver(IFaceCatalog catalog, ConfigurationStore configurationStore)
        {
            _catalog = catalog;
            _configurationStore = configurationStore;
        }

        public bool TryGetResource(string method, out IRestResource resource)
        {
            resource = null;
            // When nothing matches, both group values are empty strings, none of the names below
            // equals them, and the method returns false.
            var match = CommandRegex.Match(method);
            var firstLevelResourceName = match.Groups["firstLevelResourceName"].Value;
            var secondLevelResourceName = match.Groups["secondLevelResourceName"].Value;
            // Name comparisons are case-sensitive even though the regex is not, so /API/Faces
            // matches the pattern but is not served.
            if (firstLevelResourceName == "faces")
            {
                return CreateEndPointFaces(secondLevelResourceName, out resource);
            }

            if (firstLevelResourceName == "faces-groups")
            {
                return CreateEndGroups(secondLevelResourceName, out resource);
            }

            // faceconfig accepts no second segment, so /api/faceconfig/x returns false.
            if (firstLevelResourceName == "faceconfig" && string.IsNullOrEmpty(secondLevelResourceName))
            {
                resource = new FacesModulesConfigurationHandler(_catalog);
                return true;
            }
            return false;
        }

        private bool CreateEndPointFaces(string secondLevelResourceName, out IRestResource resource)
        {
            resource = null;
            if (string.IsNullOrEmpty(secondLevelResourceName))
            {
                resource = new FaceCollectionHandler(_catalog, _configurationStore);
                return true;
            }

            // A path such as /api/faces/ followed by a GUID yields a FaceItemHandler for that id.
            // A non-GUID segment such as /api/faces/abc returns false with a null resource.
            if (Guid.TryParse(secondLevelResourceName, out var databaseIdGuid))
            {
                resource = new FaceItemHandler(_catalog, _configurationStore, databaseIdGuid);
                return true;
            }

            return false;
        }

        private bool CreateEndGroups(string secondLevelResourceName, out IRestResource resource)
        {
            resource = null;
            if (string.IsNullOrEmpty(secondLevelResourceName))
            {
                resource = new FaceGroupsController(_catalog, _configurationStore);
                return true;
            }

            // Same rule as for faces: a GUID selects one group, and anything else that is not
            // empty is rejected.
            if (Guid.TryParse(secondLevelResourceName, out var databaseIdGuid))
            {
                resource = new FaceGroupHandler(_catalog, _configurationStore, databaseIdGuid);
                return true;
            }

            return false;
        }
    }
}
