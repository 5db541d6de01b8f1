/*
 * Lists the Aladdin HASP keys reported by the licence manager as LicenseKeyInfo entries.
 * TryGetHaspInfo sends a scope and a format template to Hasp.GetInfo, using the vendor code from
 * HaspKeyManager. GetLicenseKeys splits the XML reply into hasp elements, reads each element's id,
 * type and feature ids, and builds one entry per key. Failures are logged instead of thrown: a bad
 * element is skipped, and a failed call or unreadable reply gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Gardalor.ClientServer.LicenseInstall;
using Aladdin.HASP;
using LicenseHost;

namespace App.Licensing
{
    internal class SoftwareKeySource
    {
        private readonly HaspKeyManager _haspKeyManager = new HaspKeyManager();

        public List<LicenseKeyInfo> GetLicenseKeys(bool onlyExpress = false)
        {
            var license = new List<LicenseKeyInfo>();

            try
            {
                string response;
                if (!TryGetHaspInfo(onlyExpress, out response))
                {
                    return license;
                }

                var xmlLicenses = GetHaspNodes(response);
                for (int index = 0; index < xmlLicenses.Count; index++)
                {
                    try
                    {
                        var xmlItem = xmlLicenses.Item(index);
                        if (xmlItem?.Attributes == null)
                        {
                            continue;
                        }

                        // Attributes are read by position, following the template's order of id
                        // and then type. An element with fewer attributes throws here, and the
                        // inner catch skips that element.
                        var licenseType = xmlItem.Attributes[1].Value;
                        var licenseTypeEnum = ParseLicenseKeyType(licenseType);

                        var licenseId = xmlItem.Attributes[0].Value;

                        // Only this element's own OuterXml is reparsed, so only the features under
                        // this key are counted. Example: features 36 and 10 give two ids, so
                        // isMixLicenseType is false and isExpress is true. A key with one feature
                        // or none gives isMixLicenseType true.
                        var totalLicense = GetFeatureNumbers(xmlItem.OuterXml);
                        var isMixLicenseType = totalLicense.Count <= 1;
                        var isExpress = totalLicense.Any(featureNum => featureNum == 36);

                        // When onlyExpress is set, only keys that carry feature id 36 are kept.
                        if (onlyExpress && !isExpress)
                        {
                            continue;
                        }

                        var newLicense = new LicenseKeyInfo(licenseTypeEnum, licenseId, false,
                            string.Empty, LicenseKeyVendor.Aladdin, isMixLicenseType, isExpress);
                        license.Add(newLicense);
                    }
                    catch (Exception ex)
                    {
                        ServiceHub.ExmRWlpQOA(ex, "{208FBC20-F930-4F90-8E43-FC6DD64F8049}");
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceHub.ExmRWlpQOA(ex, "6766D20D-2181-4D86-965D-A00D6AA5C85D");
            }

            return license;
        }

        /// <summary>
        /// Получить номера фич в XML-ответе какого-либо ключа
        /// </summary>
        /// <param name="xmlResponse">XML-ответ</param>
        /// <returns></returns>
        private static List<int> GetFeatureNumbers(string xmlResponse)
        {
            var numbers = new List<int>();

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlResponse);

            foreach (var node in xmlDoc.GetElementsByTagName("feature"))
            {
                var numberAttribute = (node as XmlNode)?.Attributes?["id"];
                if (numberAttribute != null && int.TryParse(numberAttribute.Value, out int number))
                {
                    numbers.Add(number);
                }
            }
            // Duplicates are dropped, so a feature listed twice counts once toward the one-feature
            // test in GetLicenseKeys. Ids that are missing or not integers are ignored.
            return numbers.Distinct().ToList();
        }

        private LicenseKeyTypes ParseLicenseKeyType(string licenseType)
        {
            switch (licenseType)
            {
                case "HASP-HL":
                    return LicenseKeyTypes.Hasp;

                case "HASP-SL":
                    return LicenseKeyTypes.HaspNetwork;

                // Any type other than HASP-HL, including HASP-SL and unknown strings, maps to
                // HaspNetwork.
                default:
                    return LicenseKeyTypes.HaspNetwork;
            }
        }

        private bool TryGetHaspInfo(bool onlyExpress, out string response)
        {
            // onlyExpress does two things: it picks the ~localhost scope here instead of
            // localhost, and later it filters keys by feature in GetLicenseKeys.
            var listSessionInfoRequestInXml = onlyExpress
                ? "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><haspscope><license_manager hostname=\"~localhost\" /></haspscope>" //send request to local HASP-only
                : "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><haspscope><license_manager hostname=\"localhost\" /></haspscope>";
            response = string.Empty;

            var status = Hasp.GetInfo(listSessionInfoRequestInXml,
                "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                "<haspformat root=\"hasp_info\">" +
                "\t<hasp>" +
                "\t\t<attribute name=\"id\" />" +
                "\t\t<attribute name=\"type\" />" +
                "\t\t<attribute name=\"updatecounter\" />" +
                "\t\t<feature>" +
                "\t\t\t<attribute name=\"id\" />" +
                "\t\t\t<attribute name=\"name\" />" +
                "\t\t\t<element name=\"concurrency\" />" +
                "\t\t</feature>" +
                "</hasp>" +
                "</haspformat>", _haspKeyManager.VendorCode, ref response);

            if (status == HaspStatus.StatusOk)
                return true;

            // ScopeResultsEmpty and HaspNotFound mean no keys were found, so the method returns
            // false without logging. Any other status that is not OK is logged with its value.
            if (status != HaspStatus.ScopeResultsEmpty &&
                status != HaspStatus.HaspNotFound)
            {
                ServiceHub.tVbRvDa778($"EAB984EA-EACD-42E6-B553-1051EDB49242 {status}");
            }

            return false;
        }

        private XmlNodeList GetHaspNodes(string response)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(response);
            return xmlDoc.GetElementsByTagName("hasp");
        }
    }
}
