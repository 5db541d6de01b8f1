/*
 * Lists every recognition module known to the server as a name plus an enabled flag taken from
 * IsLinked. The Select is deferred and runs when the response is enumerated.
 */
using System.Linq;
using Framework;
using PlateRecognition.Server.Rest.JsonObjects;

namespace PlateDatabase
{
    internal class ModulesConfigurationHandler : IRestResource
    {
        private readonly ICarLookup _server;

        public ModulesConfigurationHandler(ICarLookup server)
        {
            _server = server;
        }

        public override object Get()
        {
            return new PlateRecognitionModulesConfigurations
            {
                PlateRecognitionModuleConfigurationsCollection = _server.GetAllCars().Select(module => new PlateRecognitionModuleConfiguration
                {
                    Enabled = module.IsLinked,
                    Name = module.Name
                })
            };
        }
    }
}
