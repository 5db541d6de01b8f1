/*
 * Carries serializable facts about the recognition module: an info string, an optional road-mode
 * flag, the module state, and the countries it can read. Each country maps to stencils keyed by
 * string. ModuleInfo and IsRoadMode are fixed at construction, while the state and the country
 * dictionary can be replaced later.
 */
using PlateRecognition.Common.CountryParsing;
using PlateRecognition.Common.Settings.AutoMarshal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;

namespace PlateRecognition.Common.Settings.AutoMarshal
{
    [Serializable]
    public class CommonCoreParameters
    {
        private ModuleState _moduleState;

        private readonly string _moduleInfo;
        public string ModuleInfo => _moduleInfo;

        /// <summary>
        /// Three-valued: true, false or null, stored exactly as passed.
        /// </summary>
        private readonly bool? _isRoadMode;
        public bool? IsRoadMode => _isRoadMode;

        private Dictionary<Country, Dictionary<string, Stencil>> _availableCountries;
        public Dictionary<Country, Dictionary<string, Stencil>> AvailableCountries 
        {
            get { return _availableCountries; }
            set { _availableCountries = value;
            }
        }

        /// <summary>
        /// Builds a new list of country Ids on each read. If AvailableCountries has been set to
        /// null, the read throws NullReferenceException.
        /// </summary>
        public List<string> AvailiableCountriesIds
            => _availableCountries.Keys.Select(country => country.Id).ToList();

        public ModuleState ModuleState
        {
            get { return _moduleState; }
            set { _moduleState = value; }
        }

        public CommonCoreParameters(string modulInfo, bool? isRoadMode, ModuleState moduleState)
        {
            _moduleInfo = modulInfo;
            _isRoadMode = isRoadMode;
            _moduleState = moduleState;
            // Starts with an empty dictionary, so AvailiableCountriesIds returns an empty list
            // until countries are added.
            AvailableCountries = new Dictionary<Country, Dictionary<string, Stencil>>();
        }
    }
}
