/*
 * Resolves the product edition from the license parameters, deferring to the edition provider when
 * the parameters name the hardware-key edition.
 */
using System;
using Gardalor.Config;
using LicenseHost;

namespace App.Licensing;

internal class ProductEditionProvider : iKdT03LlwlZupJWu9ow, PluginContracts.ILicenseSource
{
    private readonly Lazy<ProductEditions> productEdition;

    public ProductEditionProvider(ILicenseParametersProvider licenseParametersProvider, IEditionProvider editionProvider)
    {
        // Lazy runs the resolution on the first read of ProductEdition and caches the result, so
        // the providers are queried at most once.
        productEdition = new Lazy<ProductEditions>(() => ResolveProductEdition(licenseParametersProvider, editionProvider));
    }

    public ProductEditions ProductEdition => productEdition.Value;

    private static ProductEditions ResolveProductEdition(ILicenseParametersProvider licenseParametersProvider, IEditionProvider editionProvider)
    {
        LicParams licParams = licenseParametersProvider.GetLicenseParameters();
        if (licParams.ProductEdition != ProductEditions.HardwareKey)
        {
            return licParams.ProductEdition;
        }
        return editionProvider.ProductEdition;
    }
}
