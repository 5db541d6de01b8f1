using System.Linq;
using App.Licensing;
using Gardalor.Config;
using Guardant;

namespace LicenseHost
{
    /// <summary>
    /// The product edition the server runs as.
    /// </summary>
    public interface iKdT03LlwlZupJWu9ow
    {
        ProductEditions ProductEdition { get; }
    }

    /// <summary>
    /// The edition held by the hardware key: read from the first Guardant key found. With no key,
    /// or a key that refuses the login, the edition is Unknown.
    /// </summary>
    internal class YOQbSiJ0xfTIryTZ2SZv : IEditionProvider
    {
        private const uint EditionAddress = 0;

        private readonly ILicenseValidator _validator;

        public YOQbSiJ0xfTIryTZ2SZv(ILicenseValidator validator)
        {
            _validator = validator;
        }

        public ProductEditions ProductEdition
        {
            get
            {
                if (!new HaspKeySource(_validator).GetLicenseKeys().Any())
                    return ProductEditions.Unknown;

                var handle = GrdApi.GrdCreateHandle(GrdCHM.GrdCHM_UsbNet);
                try
                {
                    var edition = new byte[4];
                    if (GrdApi.GrdLogin(handle, 0, 0) != GrdE.OK || GrdApi.GrdRead(handle, EditionAddress, 4, edition) != GrdE.OK)
                        return ProductEditions.Unknown;
                    var value = System.BitConverter.ToInt32(edition, 0);
                    return System.Enum.IsDefined(typeof(ProductEditions), value) ? (ProductEditions)value : ProductEditions.Unknown;
                }
                finally
                {
                    GrdApi.GrdCloseHandle(handle);
                }
            }
        }
    }

    /// <summary>
    /// A licensing service the module binds; nothing in this code calls a member of it.
    /// </summary>
    public interface LQeKMdLdKqp4O6gBJtR
    {
    }

    internal class p1ayaMJVQpUmQcrt0awE : LQeKMdLdKqp4O6gBJtR
    {
    }

    // The module registers three licence request processors by these names; their code is not
    // part of this program, so they are registered by name only and handle no request.
    internal class GWtAcOJFyV0DE5JSkS9x
    {
    }

    internal class uBvgQuJ0YLcF6FUvcsct
    {
    }

    internal class STSUXNJ0oEif9yaPCwnF
    {
    }
}
