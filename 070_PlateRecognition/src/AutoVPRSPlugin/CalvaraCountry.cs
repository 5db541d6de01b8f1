/*
 * Serializable description of one country: its names, feature id, numeric code, library name and a
 * list of templates with their images.
 */
using System;
using System.Collections.Generic;
using Markers;

namespace AutoVPRSPlugin
{
    [Serializable]
    [EventMarker]
    public class CalvaraCountry
    {
        public string CountryHeadName { get; set; }

        public string CountryName { get; set; }

        public int FeatureId { get; set; }

        public int IsoCode { get; set; }

        public string DllName { get; set; }

        public List<CalvaraAutoTemplate> Templates { get; set; }
    }
}
