/*
 * Turns a textual filter expression into predicate objects for car records or car groups.
 * FilterBlockTokenizer splits the string into attribute, operator and value blocks and insists
 * that they cover the whole input, joined by AND. FilterFactory maps each block to a filter and
 * rejects unknown or repeated attributes and values over the length limits. It combines the
 * filters in a CompositeFilter, which accepts an item only when every child filter accepts it.
 * Name, plate and ratio blocks are collected first and turned into fuzzy filters only after every
 * block has been read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Gardalor.Rest.Exceptions;
using PlateRecognition.Common;

namespace PlateDatabase
{
    /// <summary>
    /// Matches a car when at least one of its groups has the given Id; a car with no groups never
    /// matches.
    /// </summary>
    class CarGroupIdFilter : IFilter<CarRecord>
    {
        private readonly Guid GroupId;

        public CarGroupIdFilter(Guid id)
        {
            GroupId = id;
        }

        public bool Matches2(CarRecord car)
        {
            return car.Groups.Any(f => f.Id == GroupId);
        }
    }
    /// <summary>
    /// Matches a group whose ExternalId equals the requested value exactly, using ordinal string
    /// equality.
    /// </summary>
    class CarGroupExternalIdFilter : IFilter<CarGroup>
    {
        private readonly string externalId;

        public CarGroupExternalIdFilter(string value)
        {
            this.externalId = value;
        }

        public bool Matches2(CarGroup group)
        {
            return group.ExternalId == externalId;
        }
    }

    /// <summary>
    /// Matches a group whose ExternalSysId equals the requested value exactly, using ordinal string
    /// equality.
    /// </summary>
    class CarGroupExternalSysIdFilter : IFilter<CarGroup>
    {
        private readonly string external_sys_id;

        public CarGroupExternalSysIdFilter(string value)
        {
            this.external_sys_id = value;
        }

        public bool Matches2(CarGroup group)
        {
            return group.ExternalSysId == external_sys_id;
        }
    }

    /// <summary>
    /// Logical AND of its child filters, checked in the order they were added.
    /// </summary>
    class CompositeFilter<T> : IFilter<T>
    {
        private readonly List<IFilter<T>> L = new List<IFilter<T>>();

        /// <summary>
        /// Stops at the first child that rejects the value, so later children are not evaluated;
        /// with no children the loop is skipped and every value matches.
        /// </summary>
        public bool Matches2(T v)
        {
            foreach (var item in L)
            {
                if (!item.Matches2(v))
                    return false;
            }

            return true;
        }

        public void Add(IFilter<T> filter)
        {
            L.Add(filter);
        }
    }

    /// <summary>
    /// Builds composite filters from tokenized blocks and enforces the per-attribute limits below.
    /// </summary>
    static class FilterFactory
    {
        /// <summary>
        /// Used when required_ratio is absent or empty, so fuzzy matching then demands the full
        /// ratio of 100.
        /// </summary>
        private const int DefaultRequiredRatio = 100;
        private const int MaximumExternalSysIdSymbols = 64;
        private const int Maximum_externalid_Symbols = 36;
        private const int MaximumLicenseNumberSymbols = 64;

        /// <summary>
        /// Tokenizing throws RestParsingException for malformed input before any filter is built.
        /// </summary>
        public static IFilter<CarRecord> ParseCarFilters(string filter)
        {
            var tokenList = FilterBlockTokenizer.Tokenize(filter);
            return GetCars(tokenList);
        }

        public static IFilter<CarGroup> ParseGroupFilters(string filter)
        {
            var tokenList = FilterBlockTokenizer.Tokenize(filter);
            return GetGroups(tokenList);
        }

        /// <summary>
        /// Accepts only external_sys_id and external_id; the same attribute may appear more than
        /// once, and then all of its values must match.
        /// </summary>
        private static CompositeFilter<CarGroup> GetGroups(IList<FilterBlock> tokens)
        {
            CompositeFilter<CarGroup> filter_list = new CompositeFilter<CarGroup>();

            foreach (var item in tokens)
            {
                switch (item.AttributeName)
                {
                    // Rejected for groups with the same message as an unknown attribute.
                    case "external_owner_id":
                        throw new RestParsingException("Invalid groups filter attribute name. " + item.AttributeName);

                    case "external_sys_id":{
                            var CarId = ParseQueryGetExternalSysId(item);
                            filter_list.Add(CarId);

                        }
                        break;

                    case "external_id":
                        {
                            var cameraId = ParseQueryGetExternalId(item);
                            filter_list.Add(cameraId);
                        }
                        break;

                    default:
                        throw new RestParsingException("Invalid groups filter attribute name. " + item.AttributeName);
                }
            }

            return filter_list;
        }

        /// <summary>
        /// Id and group attributes become filters immediately, while name, plate and ratio values
        /// are held until the loop ends so that required_ratio applies whichever position it had in
        /// the expression.
        /// </summary>
        private static CompositeFilter<CarRecord> GetCars(IList<FilterBlock> tokens)
        {
            CompositeFilter<CarRecord> filter_list = new CompositeFilter<CarRecord>();

            // Track which parameters already received
            string first_name = null;
            string last_name = null;
            string patronymic = null;
            string plateNumber = null;
            string required_ratio_paramtest_value = null;

            foreach (var item in tokens)
            {
                switch (item.AttributeName)
                {
                    case "external_owner_id":
                        {

                            var parsedComparision = CarExternalOwnerIdGet(item.Value);
                            filter_list.Add(parsedComparision);
                        }
                        break;

                    case "external_sys_id":
                        {
                            var parsedComparision = CarExternalSysIdGet(item.Value);
                            filter_list.Add(parsedComparision);
                        }
                        break;

                    case "external_id":
                        {
                            var parsedComparision = CarExternalIdGet(item.Value);
                            filter_list.Add(parsedComparision);

                            break;
                        }

                    case "group_id":
                        {
                            var parsedComparision = CarGroupIdGet(item.Value);
                            filter_list.Add(parsedComparision);
                            break;
                        }

                    case "first_name":
                    {
                        if (first_name != null)
                            throw new RestParsingException("Received more than 1 value for first_name");

                        first_name = item.Value.Trim();
                    }
                        break;

                    case "last_name":
                    {
                        if (last_name != null)
                            throw new RestParsingException("Received more than 1 value for last_name");
                        last_name = item.Value.Trim();
                    }
                    break;

                    case "patronymic":
                    {
                        if (patronymic != null)
                            throw new RestParsingException("Received more than 1 value for patronymic");

                        patronymic = item.Value.Trim();
                        break;
                    }

                    case "license_plate_number":
                        {
                            if (plateNumber != null)
                                throw new RestParsingException("Received more than 1 value for license_plate_number");

                            plateNumber = item.Value.Trim();
                        }
                        break;

                    case "required_ratio":
                        {
                            if (required_ratio_paramtest_value != null)
                                throw new RestParsingException("Received more than 1 value for required_ratio");
                            required_ratio_paramtest_value = item.Value.Trim();
                        }
                        break;

                    default:
                        throw new RestParsingException("Invalid cars filter attribute name " + item.AttributeName + ".");
                }
            }

            // The plate is trimmed first, so a value made only of spaces leaves it empty and no
            // plate filter is added.
            if (!string.IsNullOrEmpty(plateNumber))
            {
                ValidateAutoPlate(plateNumber);
                var parsedComparision = GetFuzzyPlateNumberFilter(plateNumber, required_ratio_paramtest_value);
                filter_list.Add(parsedComparision);
            }

            // Any one of the three name parts is enough to build one owner-name filter; the parts
            // that were not given are passed as null or empty.
            if (!string.IsNullOrEmpty(last_name) || !string.IsNullOrEmpty(first_name) || !string.IsNullOrEmpty(patronymic))
            {
                var parsedComparision = GetFuzzyOwnerNameFilter(first_name, last_name, patronymic, required_ratio_paramtest_value);
                filter_list.Add(parsedComparision);
            }

            // If only required_ratio was supplied, it is never parsed or range-checked, because
            // GetRequiredRatio runs only when a fuzzy filter is built.
            return filter_list;
        }

        private static CarGroupExternalIdFilter ParseQueryGetExternalId(FilterBlock item)
        {
            CheckExternalId(item.Value);
            return new CarGroupExternalIdFilter(item.Value);
        }

        /// <summary>
        /// The owner id is checked against the 64-character limit of CheckExternalSysId.
        /// </summary>
        private static IFilter<CarRecord> CarExternalOwnerIdGet(string value)
        {
            CheckExternalSysId(value);
            return new ExternalOwnerIdFilter(value);
        }

        private static IFilter<CarRecord> CarExternalSysIdGet(string value)
        {
            CheckExternalSysId(value);
            return new ExternalSysIdFilter(value);
        }

        private static IFilter<CarGroup> ParseQueryGetExternalSysId(FilterBlock item)
        {
            CheckExternalSysId(item.Value);
            return new CarGroupExternalSysIdFilter(item.Value);
        }

        private static ExternalIdFilter CarExternalIdGet(string value)
        {
            CheckExternalId(value);
            return new ExternalIdFilter(value);
        }

        /// <summary>
        /// Accepts any format that Guid.TryParse understands; a value such as 'abc' fails and is
        /// reported as a parsing error.
        /// </summary>
        private static CarGroupIdFilter CarGroupIdGet(string value)
        {
            if (!Guid.TryParse(value, out Guid id))
                throw new RestParsingException("Error occurred while parsing group id");

            return new CarGroupIdFilter(id);
        }

        private static IFilter<CarRecord> GetFuzzyOwnerNameFilter(string firstName, string lastName, string patronymic, string requiredRatioValue)
        {
            int requiredRatio = GetRequiredRatio(requiredRatioValue);

            return new FuzzyOwnerNameFilter(firstName, lastName, patronymic, requiredRatio);
        }

        private static IFilter<CarRecord> GetFuzzyPlateNumberFilter(string carPlate, string requiredRatioValue)
        {
            int requiredRatio = GetRequiredRatio(requiredRatioValue);

            return new FuzzyPlateNumberFilter(carPlate, requiredRatio);
        }

        /// <summary>
        /// Null or empty gives 100; "75" gives 75; "abc" fails to parse and "101" or "-1" fails the
        /// range check, and each failure throws RestParsingException.
        /// </summary>
        private static int GetRequiredRatio(string requiredRatioValue)
        {
            int requiredRatio;
            if (string.IsNullOrEmpty(requiredRatioValue))
                requiredRatio = DefaultRequiredRatio;
            else if(!int.TryParse(requiredRatioValue, out requiredRatio))
                throw new RestParsingException("Could not parse value " + requiredRatioValue + " for parameter required_ratio");

            // The range is inclusive, so 0 and 100 are both accepted.
            if (requiredRatio < 0 || requiredRatio > 100)
                throw new RestParsingException("Value for parameter required_ratio " +
                                               $"should be between 0 and 100, received {requiredRatio}");
            return requiredRatio;
        }

        private static void CheckExternalSysId(string externalSysId)
        {
            // Length counts UTF-16 characters, so 64 is allowed and 65 throws.
            if (externalSysId.Length > MaximumExternalSysIdSymbols)
                throw new RestParsingException("Maximum count of characters for the external_sys_id attribute is " + MaximumExternalSysIdSymbols);
        }

        private static void CheckExternalId(string externalId)
        {
            // A 36-character external_id passes; 37 throws.
            if (externalId.Length > Maximum_externalid_Symbols)
                throw new RestParsingException("Maximum count of characters for the external_id attribute is " + Maximum_externalid_Symbols);
        }

        private static void ValidateAutoPlate(string plateNumber)
        {
            // Runs on the trimmed plate, so surrounding spaces do not count toward the
            // 64-character limit.
            if (plateNumber.Length > MaximumLicenseNumberSymbols)
                throw new RestParsingException("Maximum count of characters for the license_plate_number attribute is " +
                                               MaximumLicenseNumberSymbols);
        }
    }

    /// <summary>
    /// Holds the raw strings captured for one block. Given the pattern, ComparisonOperator is
    /// always "=", and LogicOperator is "AND" in any letter case or empty. FilterFactory reads only
    /// AttributeName and Value.
    /// </summary>
    class FilterBlock
    {
        private string attributeName;
        private string comparisonOperator;
        private string value;
        private string logicOperator;

        public string AttributeName
        {
            get => attributeName;
            set => attributeName = value;
        }

        public string ComparisonOperator
        {
            get => comparisonOperator;
            set => comparisonOperator = value;
        }

        public string Value
        {
            get => this.value;
            set => this.value = value;
        }

        public string LogicOperator
        {
            get => logicOperator;
            set => logicOperator = value;
        }
    }

    /// <summary>
    /// Splits a filter string into blocks and requires that consecutive matches cover the whole
    /// string with nothing between them.
    /// </summary>
    static class FilterBlockTokenizer
    {
        // Группа 1: имя атрибута ([\w]+)
        // Группа 2: знак сравнения (=)
        // Группа 3: значение в одинарных кавычках (буквы, цифры, подчёркивание, дефис и пробел) или пустое значение
        // Группа 4: бинарный логический оператор для объединения сравнений по атрибутам (AND или отсутствует)
        private static readonly Regex FilterRegex = new Regex(@"(?<attributeName>[\w]+)\s*(?<comparisonOperator>=)\s*'(?<value>([\w- ]+)||\s*)'(\s+(?<logicOperator>AND)\s+)?", RegexOptions.IgnoreCase);

        /// <summary>
        /// For "first_name = 'abc' AND last_name = 'def'", the first match runs from index 0
        /// through the trailing space after AND. The second starts where the first ended and
        /// finishes at the string's length, so two blocks are returned. Leading or trailing text, a
        /// missing AND, or a trailing AND throws RestParsingException. A null filter makes
        /// Regex.Matches throw ArgumentNullException.
        /// </summary>
        public static IList<FilterBlock> Tokenize(string filter)
        {
            List<FilterBlock> list = new List<FilterBlock>();

            MatchCollection matches = FilterRegex.Matches(filter);

            // An empty string, or one where no attribute='value' pattern occurs, is rejected here.
            if (matches.Count == 0)
                throw new RestParsingException("Error while parsing filter blocks: no filter blocks were found");

            for (int i = 0; i < matches.Count; ++i)
            {
                Match match = matches[i];
                bool isFirstMatch = (i == 0);
                bool isLastMatch = (i == matches.Count - 1);
                bool hasLogicalOperator = !string.IsNullOrEmpty(match.Groups["logicOperator"].Value);

                // Every block except the last must end with AND, because the logic operator is the
                // only joiner the pattern recognises.
                if (!isLastMatch && !hasLogicalOperator)
                    throw new RestParsingException("Error while parsing filter blocks: filter block without logic operator was found");

                if (isLastMatch && hasLogicalOperator)
                    throw new RestParsingException("Error while parsing filter blocks: last filter block shouldn't contain logic operator");

                // Rejects any leading characters, including whitespace, since Regex.Matches would
                // otherwise skip over them silently.
                if (isFirstMatch && match.Index != 0)
                    throw new RestParsingException("Error while parsing filter blocks: first filter block is not correct");

                // A gap between the end of the previous match and the start of this one means text
                // the pattern skipped, so the expression is rejected.
                if (!isFirstMatch && match.Index != matches[i - 1].Index + matches[i - 1].Length)
                    throw new RestParsingException("Error while parsing filter blocks: filter block is not correct");

                int matchEndIndex = match.Index + match.Length;
                // Catches trailing text after the last valid block, which Regex.Matches would
                // otherwise ignore.
                if (isLastMatch && matchEndIndex != filter.Length)
                    throw new RestParsingException("Error while parsing filter blocks: last filter block is not correct");

                var block = new FilterBlock();
                block.AttributeName = match.Groups["attributeName"].Value;
                block.ComparisonOperator = match.Groups["comparisonOperator"].Value;
                // The value is stored untrimmed; FilterFactory trims name, plate and ratio values
                // but not the id values.
                block.Value = match.Groups["value"].Value;
                block.LogicOperator = match.Groups["logicOperator"].Value;

                list.Add(block);
            }

            return list;
        }
    }
}
