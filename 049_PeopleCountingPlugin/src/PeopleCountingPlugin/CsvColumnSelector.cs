/*
 * Decides which CSV columns appear for a counting variant and turns a TimeSample into matching
 * cell strings. GetHeaders and GetRow switch on the same variant, so their column counts and order
 * must stay aligned; an unknown variant gives null from both.
 */
using System.Collections.Generic;
using System.Globalization;
using Gardalor.Analysis.TrackerNS;

namespace PeopleCountingPlugin
{
    internal class CsvColumnSelector
    {
        public List<string> GetHeaders() 
        {
            switch (_variant)
            {
                case PeopleCountingVariant.InOut:
                    // Returns the shared static list itself, so a caller that changes it changes
                    // the headers for every instance.
                    return Headers;

                case PeopleCountingVariant.InOnly:
                    // Time and In, matching the timestamp and Count that GetRow emits for InOnly.
                    return new List<string> { Headers[0], Headers[1] };

                case PeopleCountingVariant.OutOnly:
                    return new List<string> { Headers[0], Headers[2] };

                default:
                    return null;
            }
        }

        /// <summary>
        /// Timestamps become local time formatted with the invariant culture; for InOut, Count
        /// fills In, Bytes fills Out and Duration fills Balance.
        /// </summary>
        public List<string> GetRow(TimeSample record)
        {
            switch (_variant)
            {
                case PeopleCountingVariant.InOut:
                    return new List<string>
                    {
                        record.Timestamp.ToLocalTime().ToString(CultureInfo.InvariantCulture),
                        record.Count.ToString(),
                        record.Bytes.ToString(),
                        record.Duration.ToString()
                    };

                case PeopleCountingVariant.InOnly:
                    return new List<string>
                    {
                        record.Timestamp.ToLocalTime().ToString(CultureInfo.InvariantCulture),
                        record.Count.ToString()
                    };

                case PeopleCountingVariant.OutOnly:
                    return new List<string>
                    {
                        record.Timestamp.ToLocalTime().ToString(CultureInfo.InvariantCulture),
                        record.Bytes.ToString()
                    };

                default:
                    return null;
            }
        }

        public CsvColumnSelector(PeopleCountingVariant variant)
        {
            _variant = variant;
        }

        readonly PeopleCountingVariant _variant;

        /// <summary>
        /// Indexes 0 to 3 are Time, In, Out and Balance; the resource texts are looked up once,
        /// when the type is first initialized.
        /// </summary>
        static readonly List<string> Headers = new List<string>
        {
            ResourceLookup.Plugins.CsvTimeHeader.Time(),
            ResourceLookup.PeopleCounting.Csv.CsvValueHeaders.In(),
            ResourceLookup.PeopleCounting.Csv.CsvValueHeaders.Out(),
            ResourceLookup.PeopleCounting.Csv.CsvValueHeaders.Balance()
        };

    }
}
