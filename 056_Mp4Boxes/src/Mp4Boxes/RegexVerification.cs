/*
 * Verifiers here rate a discovery response as a strong or weak match by testing regexes against
 * its request message, its create response and the values in GainedInformation. RegexVerifierBase
 * combines a main Pattern with the BrandPattern kept by its base, and RegexVerificationFlags
 * control which tiers apply. The two subclasses differ only in how they sort against other records
 * and in what they expose: an enum mode, or lengths derived from the pattern texts.
 * DictionaryKeyVerifier instead checks one named GainedInformation entry against its brand regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Gardalor.IpDevices.Discovery;
using Basic.Device.Discovery.Verificators.RegularExpression;

namespace Mp4Boxes
{
    /// <summary>
    /// RegexVerifierBase identify device with regular expression.
    /// It sees at device's inforamtion (i.g. createResponse, requestMessage)
    /// and checks whether it is correspont to regexp. 
    /// </summary>
    public abstract class RegexVerifierBase : RegexDeviceVerifierBase
    {
        /// <summary>
        /// Regular expression data
        /// </summary>
        protected Regex Pattern;

        /// <summary>
        /// The flags gate three things: use of additional parameters, the brand-only tier and the
        /// weaker fallback tiers.
        /// </summary>
        private readonly RegexVerificationFlags flags;

        /// <summary>
        /// Constructor RegexVerifierBase.
        /// </summary>
        /// <param name="regex">Regular expression for verification createResponse.</param>
        /// <param name="additionalParametersRegex">Regular expression for additional parameters.</param>
        /// <param name="flags">Verification flags of regex</param>
        protected RegexVerifierBase(
            Regex regex, 
            Regex additionalParametersRegex,
            RegexVerificationFlags flags = RegexVerificationFlags.None)
            : base(additionalParametersRegex)
        {
            this.flags = flags;
            this.Pattern = regex;
        }

        /// <summary>
        /// This overload has no brand pattern and forces BrandVerificationOnly, so only
        /// main-pattern matches can make a response strong.
        /// </summary>
        protected RegexVerifierBase(Regex regex)
            : base(null)
        {
            this.flags = RegexVerificationFlags.BrandVerificationOnly;
            this.Pattern = regex;
        }

        /// <summary>
        /// Checking device with choosen algorithm
        /// </summary>
        /// <returns>Returns verificationResult which contains type and compare result.</returns>
        public override VerificationType IdentifyDevice(IDiscoveryResponse endpoint)
        {
            // WeakCheckPossible is the result when no tier below matches.
            var result = VerificationType.WeakCheckPossible;
            var additionalParameters = endpoint.GainedInformation.Values;

            // First tier, primary fields: the brand must match the request message and the main
            // pattern must match the create response.
            var hasResponseOrResponsePlusParameters = IsMatch(endpoint.GetRequestMessage(), this.BrandPattern) && 
                                                      IsMatch(endpoint.GetCreateResponse(), this.Pattern); 
            // The same pair is then tested against additional parameters, unless these are
            // forbidden; the brand and the main pattern may match two different values.
            var hasResponsePlusParameters = !flags.HasFlag(RegexVerificationFlags.ForbidUsingAdditionalParameters) && 
                                            (IsMatch(additionalParameters, this.BrandPattern) && IsMatch(additionalParameters, this.Pattern));

            // Either full match is strong unless verification is brand-only.
            if (!flags.HasFlag(RegexVerificationFlags.BrandVerificationOnly) && 
                (hasResponseOrResponsePlusParameters || hasResponsePlusParameters))
            {
                result = VerificationType.StrongCheckPossible;
            }
            else if (!flags.HasFlag(RegexVerificationFlags.StrongCheckingOnly))
            {
                // Second tier, skipped under StrongCheckingOnly: a brand hit alone is enough. With
                // no flags, a request message that matches the brand while the create response
                // fails the pattern lands here and is rated strong.
                var hasResponse = IsMatch(endpoint.GetRequestMessage(), this.BrandPattern);
                var hasResponsePlusParameters2 = !flags.HasFlag(RegexVerificationFlags.ForbidUsingAdditionalParameters) && 
                                                 IsMatch(endpoint.GainedInformation.Values, this.BrandPattern);
                if (!flags.HasFlag(RegexVerificationFlags.BrandVerificationOnly) && (hasResponse || hasResponsePlusParameters2))
                {
                    result = VerificationType.StrongCheckPossible;
                }
                else
                {
                    // Reached when no brand matched: a main-pattern hit alone is strong for
                    // brand-only verifiers and weak for the rest.
                    var hasResponsePlusParameters3 = IsMatch(endpoint.GainedInformation.Values, this.Pattern) &&
                                                     !flags.HasFlag(RegexVerificationFlags.ForbidUsingAdditionalParameters);

                    // With the single-regex constructor the brand is null, so every brand test is
                    // false and this is the only path. A create response that matches the pattern
                    // then gives StrongCheckPossible.
                    var hasResponse1 = IsMatch(endpoint.GetCreateResponse(), this.Pattern);

                    if (hasResponse1 || hasResponsePlusParameters3)
                    {
                        result = flags.HasFlag(RegexVerificationFlags.BrandVerificationOnly)
                                      ? VerificationType.StrongCheckPossible
                                      : VerificationType.WeakCheckPossible;
                    }
                }
            }
            // Under StrongCheckingOnly, a response that fails the first tier stays
            // WeakCheckPossible.
            return result;
        }

        /// <summary>
        /// Check whether getted value is equal to expectable regular expression. 
        /// </summary>
        /// <param name="value">Value for confirmation.</param>
        /// <param name="regex">Comparing regular expression.</param>
        /// <returns>Confirmition flag.</returns>
        private bool IsMatch(string value, Regex regex)
        {
            // A null regex or an empty value never matches, so a missing pattern simply disables
            // its checks.
            return regex != null && !String.IsNullOrEmpty(value) && regex.IsMatch(value);
        }

        private bool IsMatch(IEnumerable<string> additonalParameters, Regex regex)
        {
            // True when any non-empty value matches; a null collection counts as no match.
            return regex != null && additonalParameters != null &&
                   additonalParameters.Any(additonalParameter => !String.IsNullOrEmpty(additonalParameter) &&
                                                               regex.IsMatch(additonalParameter));
        }
    }

    /// <summary>
    /// Carries an enum Mode and sorts against other records with NumericKeyComparer.
    /// </summary>
    public class RegexEnumVerifier : RegexVerifierBase, IEnumProvider
    {
        private readonly IComparer<IDeviceRecord> comparer = new NumericKeyComparer();

        public Enum Mode { get; private set; }

        protected override IComparer<IDeviceRecord> Comparer
        {
            get { return comparer; }
        }

        public RegexEnumVerifier(Enum mode, Regex regex, Regex additionalParametersRegex,
            RegexVerificationFlags verificationFlags = RegexVerificationFlags.None)
            : base(regex, additionalParametersRegex, verificationFlags)
        {
            this.Mode = mode;
        }

        public RegexEnumVerifier(Enum mode, Regex regex) 
            : base(regex)
        {
            this.Mode = mode;
        }
    }

    /// <summary>
    /// Derives its metrics from the regex texts: Height is the main pattern length, Width is the
    /// brand pattern length, and HasVideo says whether a brand pattern exists.
    /// </summary>
    public class RegexLengthVerifier : RegexVerifierBase, IVideoMetrics
    {
        private readonly IComparer<IDeviceRecord> comparer = new DeviceComparer();

        public bool HasVideo { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        protected override IComparer<IDeviceRecord> Comparer
        {
            get { return comparer; }
        }

        public RegexLengthVerifier(Regex regex, Regex additionalParametersRegex,
            RegexVerificationFlags verificationFlags = RegexVerificationFlags.None)
            : base(regex, additionalParametersRegex, verificationFlags)
        {
            InitializePattern();
            InitializeBrandPattern();
        }

        /// <summary>
        /// InitializeBrandPattern is skipped, so HasVideo stays false and Width stays 0, matching
        /// the null brand this constructor sets.
        /// </summary>
        public RegexLengthVerifier(Regex regex)
            : base(regex)
        {
            InitializePattern();
        }

        protected void InitializePattern()
        {
            // A pattern whose text is "abc" gives Height 3; a null pattern gives 0.
            Height = Pattern == null ? 0 : Pattern.ToString().Length;
        }

        protected void InitializeBrandPattern()
        {
            HasVideo = BrandPattern != null;
            Width = HasVideo ? BrandPattern.ToString().Length : 0;
        }
    }

    public class DictionaryKeyVerifier : RegexDeviceVerifierBase, IEnumProvider
    {
        private readonly Enum mode;
        private readonly IComparer<IDeviceRecord> comparer = new NumericKeyComparer();

        public Enum Mode
        {
            get { return mode; }
        }

        protected override IComparer<IDeviceRecord> Comparer
        {
            get { return comparer; }
        }

        private readonly String parameterName;

        /// <summary>
        /// The regex passed here becomes BrandPattern, which IdentifyDevice tests against the value
        /// stored under parameterName.
        /// </summary>
        public DictionaryKeyVerifier(Regex regex, String parameterName, Enum mode)
            : base(regex)
        {
            this.mode = mode;
            this.parameterName = parameterName;
        }

        public override VerificationType IdentifyDevice(IDiscoveryResponse endpoint)
        {
            string value;
            // A response without the named parameter is rated weak, not rejected.
            if (!endpoint.GainedInformation.TryGetValue(parameterName, out value))
            {
                return VerificationType.WeakCheckPossible;
            }
            
            if (!String.IsNullOrEmpty(value) && BrandPattern.IsMatch(value))
            {
                return VerificationType.StrongCheckPossible;
            }

            // A present but empty or non-matching value is also weak; no result here means "no
            // match".
            return VerificationType.WeakCheckPossible;
        }
    }
}
