/*
 * Serializable pairing of a country number with its chosen template numbers.
 */
using System;
using System.Collections.Generic;
using Markers;

namespace AutoVPRSPlugin
{
    [Serializable]
    [EventMarker]
    public class CheckedCountries
    {
        public int CountryNumber;

        public List<int> AutoTemplates;
    }
}
