using App.Licensing;
using App.Secrets;
using Gardalor.Config;
using ktgixxJi60BKeNuMwdgC;
using Xunit;

namespace Tests.AppSecrets
{
    [Collection("Licensing")]
    public class LicenseParamsTests
    {
        [Fact]
        public void WithNoDongleTheLicenceParametersAreUnknownAndAllowNothingOnce()
        {
            // the Guardant environment is started as the licensing module starts it
            var environment = new GuardantEnvironment(new PluginContracts.Pn4Q1LVwr5ZwpjdXt6d());
            Assert.True(environment.IsValid());

            var provider = new LicenseParamsProvider(new LicenseStore(), new LicenseQuery());
            LicParams parameters = provider.LicenseParams();

            Assert.Equal(ProductEditions.Unknown, parameters.ProductEdition);
            Assert.Equal(0, parameters.MaxCameras);
            Assert.Equal(0, parameters.MaxClients);
            Assert.Same(parameters, provider.LicenseParams());
        }
    }
}
