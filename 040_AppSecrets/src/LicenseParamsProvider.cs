/*
 * Loads license parameters once, on first request, by opening a cipher over the license store,
 * logging in, reading integer values by index until none remains and building the parameters from
 * them with the query. Any exception is reported and yields parameters whose edition is Unknown.
 */
using System;
using Gardalor.Config;
using System.Threading;
using System.Collections.Generic;

namespace App.Secrets
{
    internal class LicenseParamsProvider : ktgixxJi60BKeNuMwdgC.ILicenseProvider,
                PluginContracts.IAnalysisService
    {
        private readonly ktgixxJi60BKeNuMwdgC.LicenseStore licenseStore;
        private readonly Lazy<LicParams> licenseParams;

        public LicenseParamsProvider(ktgixxJi60BKeNuMwdgC.LicenseStore store,
                ktgixxJi60BKeNuMwdgC.LicenseQuery query)
        {
            this.licenseStore = store;
            // ExecutionAndPublication makes concurrent first callers run the load only once and
            // share its result; because the load catches its own exceptions, a failed load's
            // Unknown result is cached too.
            this.licenseParams = new Lazy<LicParams>(() => { return LoadLicenseParams(query); }, LazyThreadSafetyMode.ExecutionAndPublication);
        }



        public LicParams LicenseParams() => this.licenseParams.Value;



        private LicParams LoadLicenseParams(ktgixxJi60BKeNuMwdgC.LicenseQuery query)
        {
            try
            {
                BlockCipher cipher = new BlockCipher(licenseStore);
                uint handle = cipher.Open();
                // A zero handle means the open failed; the throw lands in the outer catch.
                if(handle == 0)
                    throw new ServerCore.ServerCoreException("AD438A3F-CB77-4C86-AE9D-103A3D82C53A");

                try
                {
                    if(!cipher.Login(handle))
                        throw new ServerCore.ServerCoreException("E6D242AC-CC9C-436C-AA6A-AEA918791243");

                    int index = 0;
                    bool hasValue = true;
                    List<int> values = new List<int>();
                    // Reading stops at the first index whose hasValue is false, and that call's
                    // value is not kept.
                    while(hasValue)
                    {
                        int value = cipher.ReadValue(index++, out hasValue);
                        if(hasValue)
                            values.Add(value);
                    }

                    LicenseParamsBuilder builder = new LicenseParamsBuilder(query);
                    return builder.Build(values);
                }
                finally
                {
                    // Close runs whether login, reading or building fails.
                    cipher.Close();
                }
            }
            catch(Exception ex)
            {
                ktgixxJi60BKeNuMwdgC.ErrorReporter.Instance().Report(ex, "DC3A2FA8-1C7A-433E-9568-88C1FE51BE40");
            }
            
            return new LicParams { ProductEdition = ProductEditions.Unknown };
        }
    }
}
