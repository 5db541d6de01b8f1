using System.Collections.Generic;
using System.Linq;
using PlateRecognition.Server.Calvara.Features.FeatureXml;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// Defines an SDK region identifier together with the ISO 3166-1 alpha-2
    /// country codes it covers ("*" stands for all countries).
    /// </summary>
    internal class SdkRegion
    {
        private readonly string regionId;

        private readonly string featureName;

        private readonly List<string> iso2Codes;

        public string GetRegionId()
        {
            return regionId;
        }

        private string GetFeatureName()
        {
            return featureName;
        }

        private List<string> GetIso2Codes()
        {
            return iso2Codes;
        }

        private bool MatchesAllCountries()
        {
            return GetIso2Codes().Contains("*");
        }

        private SdkRegion(string isoCodeFor3rdPartySdk, string feature,
            string countryIso2Codes)
        {
            regionId = isoCodeFor3rdPartySdk;
            featureName = feature;
            // Codes are split on single spaces only, so a double space yields an empty entry.
            // Repeated codes, such as "md" twice in the Europe list, are kept and do no harm to
            // the matching.
            iso2Codes = countryIso2Codes.Split(' ').ToList();
        }

        /// <param name="selectedFeature">Compare if this feature is registered</param>
        public bool IsAvailableFor(CalvaraXmlFeature selectedFeature)
        {
            // A region whose list holds "*" is offered for every feature, even one with no country
            // app feature.
            return MatchesAllCountries() || MatchesFeatureCountry(selectedFeature);
        }

        private bool MatchesFeatureCountry(CalvaraXmlFeature selectedFeature)
        {
            // A feature without a country app feature never matches a country-specific region.
            if (!FeatureExtensions.HasCountryAppFeature(selectedFeature))
                return false;

            // Only the first app feature is compared, and any further ones are ignored.
            CalvaraXmlFeatureApp selectedFeatureApp = selectedFeature.AppFeatures.FirstOrDefault();

            if (selectedFeatureApp == null)
                return false;

            // The template name of the app feature is compared with each ISO code, ignoring case
            // under the current culture.
            return GetIso2Codes().Any(iso2Code =>
                iso2Code.Equals(FeatureAppExtensions.GetTemplateName(selectedFeatureApp),
                    System.StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Region ids are the SDK's own identifiers, and the third argument is a space-separated
        /// list of lower-case codes. Regions overlap, so one country can appear under several ids.
        /// </summary>
        public static readonly List<SdkRegion> AllRegions = new List<SdkRegion>
        {
            new SdkRegion("3998", "SDK 2.5 World(all countries)", "*"),
            new SdkRegion("8002", "SDK 2.5 Europe (all)",
                "os pmr ab by bg hu md pl ro ru sk ua cz ge tr at al ad be va gb de gr dk ie is es it lv lt li lu mk mt md mc nl no sm rs si fi fr hr me ch se ee rk"),
            new SdkRegion("8003", "SDK 2.5 Europe (east)", "os pmr ab by bg hu md pl ro ru sk ua cz ge tr"),
            new SdkRegion("8004", "SDK 2.5 Asia (all)",
                "tr af az am bh ge il jo iq ir ye qa cy kw lb ae om sa sy eg kz tj uz ir ru mn kg tm af bd bt in mv np pk lk vn kh la mm th my bn tl id sg ph tw cn tw jp kp kr mn"),
            new SdkRegion("8005", "SDK 2.5 Asia (central)", "kz tj uz ir ru mn kg tm"),
            new SdkRegion("8006", "SDK 2.5 Asia (arabic)", "tr af az am bh ge il jo iq ir ye qa cy kw lb ae om sa sy eg"),
            new SdkRegion("8007", "SDK 2.5 Asia (India)", "af bd bt in mv np pk lk"),
            new SdkRegion("8008", "SDK 2.5 Asia (Indo-China)", "vn kh la mm th my bn tl id sg ph tw"),
            new SdkRegion("8009", "SDK 2.5 Asia (China)", "cn tw jp kp kr mn"),
            new SdkRegion("8010", "SDK 2.5 Africa (north)", "dz eg eh ly ma sd tn ss"),
            new SdkRegion("8011", "SDK 2.5 Africa (all) ",
                "dz eg eh ly ma sd tn ss ao bj bw bf bi ga gm gh gn gw dj zm eh zw cv cm ke km cg cd ci ls lr mu mr mg mw ml mz na ne ng rw st sz sc sn so sd sl tz tg ug cf td gq er et za ss"),
            new SdkRegion("8012", "SDK 2.5 America (north)", "us ca cr"),
            new SdkRegion("8013", "SDK 2.5 America (latin)",
                "ag bs bb bz ht gt hn gd dm do cu mx ni pa sv vc kn lc tt jm ar bo br ve gy co py pe sr uy cl ec"),
            new SdkRegion("8014", "SDK 2.5 Australia Oceania", "au vu ki mh fm nr nz pw pg ws sb to tv fj"),
            new SdkRegion("8015", "SDK 2.5 CIS", "os pmr ab az am by ge kz kg lv lt md ru tj tm uz ua ee mn")
        };
    }
}
