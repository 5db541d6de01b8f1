/*
 * Lists each face module in the catalog with its name and enabled flag, with no module or user
 * access checks; the Select runs lazily when the result is enumerated.
 */
using System.Linq;
using FaceRecognition.Server.Rest.JsonObjects;

namespace FaceStorage
{
    internal class FacesModulesConfigurationHandler : ArchiveQueries.IRestResource
    {
        private readonly IFaceCatalog _faceCatalog;

        public FacesModulesConfigurationHandler(IFaceCatalog faceCatalog)
        {
            _faceCatalog = faceCatalog;
        }

        public override object GetModulesConfigurations()
        {
            var configurationsCollection = new FacesModulesConfigurations
            {
                FacesModuleConfigurationsCollection = _faceCatalog.GetEntries().Select(s => new FacesModuleConfiguration
                {
                    Enabled = s.GetIsEnabled(),
                    Name = s.Name
                })
            };
            return configurationsCollection;
        }
    }
}
