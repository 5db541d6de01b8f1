using System.Globalization;
using System.Threading;
using Localization;
using Xunit;

namespace Tests.Localization
{
    public class LocalizationStoreTests
    {
        [Fact]
        public void AppTextIsLookedUpByKeyInTheCurrentLanguage()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            Assert.Equal("The configuration is not set", ServerLibStrings.ConfigIsNotSet);
        }

        [Fact]
        public void PluginTextFallsBackToEnglishThenToTheKey()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
            Assert.Equal("Auto zoom", PluginStrings.AutoZoomStrings.AutoZoomPluginName());
            Assert.Equal("Plugins.AutoZoom.MergeAllObjects", PluginStrings.AutoZoomStrings.MergeAllObjects());
        }
    }
}
