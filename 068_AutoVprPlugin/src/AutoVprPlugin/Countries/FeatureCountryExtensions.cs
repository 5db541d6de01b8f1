/*
 * Projects a country's allowed plate templates to their PlateType values, in document order and
 * with duplicates kept.
 */
using System.Collections.Generic;
using System.Linq;
using PlateRecognition.Server.Calvara.Features.FeatureXml;

namespace AutoVprPlugin.Countries
{
    internal static class FeatureCountryExtensions
    {
        public static List<int> GetAllowedPlateTypes(this CalvaraXmlFeatureCountry country)
        {
            return country.AllowedPlateTemplates.Select(calvaraXmlPlateTemplate => calvaraXmlPlateTemplate.PlateType).ToList();
        }
    }
}
