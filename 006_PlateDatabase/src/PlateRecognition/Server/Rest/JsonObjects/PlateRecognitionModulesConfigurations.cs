/*
 * Response of ModulesConfigurationHandler.Get: a list under auto_modules in which each entry gives
 * a module's name and whether it is enabled, filled from the module's IsLinked flag.
 */
using Framework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PlateRecognition.Server.Rest.JsonObjects
{
    [Serializable]
    [JsonDto]
    internal class PlateRecognitionModulesConfigurations
    {
        [JsonProperty("auto_modules")]
        public IEnumerable<PlateRecognitionModuleConfiguration>? PlateRecognitionModuleConfigurationsCollection { get; set; }
    }

    [Serializable]
    [JsonDto]
    internal class PlateRecognitionModuleConfiguration
    {
        [JsonProperty("name")] public string? Name { get; set; }
        [JsonProperty("enabled")] public bool Enabled { get; set; }
    }
}
