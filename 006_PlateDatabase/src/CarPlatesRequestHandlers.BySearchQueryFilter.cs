/*
 * Record filters for car searches. Each class stores its pattern at construction and answers
 * Matches2 for one CarRecord. Three of them compare one external identifier by exact string
 * equality. The fuzzy ones lowercase both sides and score similarity with FuzzySharp's Fuzz.Ratio,
 * a value from 0 to 100, against an inclusive threshold that the constructor checks.
 */
using System;
using PlateRecognition.Common;
using FuzzySharp;

namespace PlateDatabase
{
    internal class ExternalIdFilter : IFilter<CarRecord>
    {
        private readonly string _externalId;

        public ExternalIdFilter(string externalIdPattern)
        {
            _externalId = externalIdPattern;
        }

        /// <summary>
        /// Ordinal, case-sensitive equality; a null pattern matches only records whose ExternalId
        /// is null.
        /// </summary>
        public bool Matches2(CarRecord record) => record.ExternalId == _externalId;
    }

    internal class ExternalOwnerIdFilter : IFilter<CarRecord>
    {
        private readonly string _ownerExternalId;

        public ExternalOwnerIdFilter(string externalOwnerId)
        {
            _ownerExternalId = externalOwnerId;
        }

        public bool Matches2(CarRecord record) => record.ExternalOwnerId == _ownerExternalId;
    }

    internal class ExternalSysIdFilter : IFilter<CarRecord>
    {
        private readonly string _externalSysId;

        public ExternalSysIdFilter(string externalSysId)
        {
            _externalSysId = externalSysId;
        }
        public bool Matches2(CarRecord record) => record.ExternalSysId == _externalSysId;
    }

    internal class FuzzyPlateNumberFilter : IFilter<CarRecord>
    {
        private readonly string _licensePlateNumberPattern;
        private readonly int _minRatioToMatch;

        public FuzzyPlateNumberFilter(string? licensePlateNumberPattern, int minRatioToMatch)
        {
            // The threshold uses the same 0 to 100 scale as Fuzz.Ratio, and a value outside that
            // range makes construction fail.
            if (minRatioToMatch is < 0 or > 100) 
                throw new ArgumentOutOfRangeException(nameof(minRatioToMatch), "Value should be between 0 and 100");
            // The pattern is lowercased once here; a null pattern stays null and later makes every
            // match fail.
            _licensePlateNumberPattern = licensePlateNumberPattern?.ToLower()!;
            _minRatioToMatch = minRatioToMatch;
        }
        public bool Matches2(CarRecord record)
        {
            var licensePlatePattern = record.LicensePlateNumber?.ToLower() ?? string.Empty;
            // An empty pattern or a record without a plate never matches, even with a threshold of
            // 0.
            if (string.IsNullOrEmpty(_licensePlateNumberPattern) || string.IsNullOrEmpty(licensePlatePattern)) 
                return false;
            return Fuzz.Ratio(_licensePlateNumberPattern, licensePlatePattern) >= _minRatioToMatch;
        }
    }

    internal class FuzzyOwnerNameFilter : IFilter<CarRecord>
    {
        private readonly string _firstNamePattern;
        private readonly string _secondNamePattern;
        private readonly string _thirdNamePattern;
        private readonly int _minRatioToMatch;

        public FuzzyOwnerNameFilter(string? firstNamePattern, string? secondNamePattern, 
            string? thirdNamePattern, int minRatioToMatch)
        {
            if (minRatioToMatch is < 0 or > 100) 
                throw new ArgumentOutOfRangeException(nameof(minRatioToMatch), "Value should be between 0 and 100");
            _firstNamePattern = firstNamePattern?.ToLower();
            _secondNamePattern = secondNamePattern?.ToLower();
            _thirdNamePattern = thirdNamePattern?.ToLower();
            _minRatioToMatch = minRatioToMatch;
        }

        /// <summary>
        /// Only name parts with a non-empty pattern count, and their ratios are averaged with
        /// integer division: ratios 90 and 75 give 165/2 = 82, which fails a threshold of 83.
        /// </summary>
        public bool Matches2(CarRecord record)
        {
            // Missing owner names are compared as empty strings, so they lower the average instead
            // of being skipped.
            var firstName = record.CarOwnerFirstName?.ToLower() ?? string.Empty;
            var secondName = record.CarOwnerSecondName?.ToLower() ?? string.Empty;
            var thirdName = record.CarOwnerThirdName?.ToLower() ?? string.Empty;
            var ratio = 0;
            var numberOfNamesToCompare = 0;
            if (!string.IsNullOrEmpty(_firstNamePattern))
            {
                ratio += Fuzz.Ratio(_firstNamePattern, firstName);
                numberOfNamesToCompare++;
            }
            if (!string.IsNullOrEmpty(_secondNamePattern))
            {
                ratio += Fuzz.Ratio(_secondNamePattern, secondName);
                numberOfNamesToCompare++;
            }
            if (!string.IsNullOrEmpty(_thirdNamePattern))
            {
                ratio += Fuzz.Ratio(_thirdNamePattern, thirdName);
                numberOfNamesToCompare++;
            }

            // With no name pattern given, nothing is compared and the record does not match.
            if (numberOfNamesToCompare == 0)
                return false;
            return ratio/numberOfNamesToCompare >= _minRatioToMatch;
        }
    }
}
