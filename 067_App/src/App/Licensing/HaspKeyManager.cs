/*
 * Wraps the Aladdin HASP API for reading a key's update counter, the host fingerprint and update
 * info, for installing V2C update packages, and for test logins to numbered features. Hasp.GetInfo
 * and Hasp.Login calls here pass VendorCode, which the constructor fills once by decrypting an
 * embedded constant through LicenseHost.ConfigDecryptor. Each query builds an XML scope and
 * format, calls Hasp.GetInfo, and turns an unexpected HaspStatus into a ServerCoreException.
 * ApplyUpdates first sends only the last package and checks a login, and resends the whole list in
 * order only when that check fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml;

using Aladdin.HASP;
using Gardalor;
using ServerCore;
using ServerCore.Protection;

namespace App.Licensing {
    internal class HaspKeyManager {
        #region Поля

        /// <summary>
        /// Защита
        /// </summary>
        private readonly string _validateString;

        /// <summary>
        /// A logger named "LicenseInstall" is taken from LicenseHost.ServiceHub when the instance
        /// is created; the update loops report progress to it, while SendUpdateToHasp writes to the
        /// default logger instead.
        /// </summary>
        private readonly PluginContracts.Logger _log = LicenseHost.ServiceHub.GetLogger("LicenseInstall");

        #endregion
        #region Конструкторы

        public HaspKeyManager() {
            // Decrypts the embedded constant once per instance; every GetInfo and Login call in
            // this class depends on the resulting vendor code.
            this._validateString = LicenseHost.ConfigDecryptor.Decrypt("w8QjAGA4D6VOyTuEBZAoLVinRBLSQUz0WHu8Nmsq4tAADa9U3z+LFNiYeJhTKQAT4ypMlYXTlzBslhKYR8+aXN1VQIu8PcIYqRliW1jYEy7LRfp3hxdhVGkf+CYl5Ck8At3/1NqNeBgC4dVEbUTqC8laWCXMijs/Mv5JZN9RAL1gDJwy/zMm3TgvzOY5xMuvfFM9WFnJresMksCxUbNgS2lynmEuZEqPEHSvTJajejToeTDTtOZtnluylpRfTNa/orqgAjCgnZjH8fZynm3oR6JnluDjxPAb1a1/9Mb4LIznWFgx4faGGQ6vCdc7YAItK1wjLqO6DUUaOBnOc6EqULPVxnKorGOjpiUnIFxH5s/83I+h0sEtuOGCam30Xd8LK5XM1t5i5rpnsRtG+ccszhkc8DGLrH8jqelwx11Yd7r2yYEXcBI7mFYZIa87ftEG2r/SZwelStu1uztx68mFNbyzdCSo8lDdLiemmOocXhzdgbbxDxjeD0ZtGYydvAlv3nkYF3LX5W3YjMG1x4jv3W/u9mrecSfzfUiWX/fhE+KuaRu2pVgn6YC9eqV6NKpwJsTJ6laIfbGPl+5HJQCv2rsnr76h1TF+7PUPD25j1HNQxpKak8+kG7mgY9Ndwq4Qrs8cQAuANDZeM51a5pbCtGCShEuhnX16cfWvJ3JJ99w1BZvoH3zHZEK4MslZuuC+eJGCJs+cCPQ8omy6j9LpuNqNX2Iv19oteiGte1ZQ5rn1ocDf7afpkzj8jH+a9H7xJQqT0rvi59TgvOKl6KFbzxsj8WQDF7nWJaP7wPU+VgMZfRRj/StfKJw56mO2AaMk1PkKd9RhL2ct2J8BtTumeWgkNJTwobPG9DPgeXxF9sSoBUv/tRDsPE6u96gGzEncFfoKdVYbu0x+nU/hHtJxuNwxV6EMqzIn2GhDoPKtXi6d+f8HjnkUP084iyGhmpE1RFe3AGT2Ix7NDY44MVy4z6D7cb0BKDBdyaXk/VbH+YJgJsKRzry9T+Y35DenFvMdIXi7IrZqEXn5Imw6VPajdsBpsoFKxL1SnoqNisBS4yUO4n06Bx4CZqf7rK+s22+gZfVA5mZa1+H1uvCXq5sVAwmwQSwX5tBVF3XZHdANiNQrprIuWgQDT6QiGbScRRiNm0cMcUsUp/MS4x++RilqRxDZuCD6kdltrO1SIf7p5rh2wlJoZRv299EcJ+v+cJ3X8CZPCiiF3/T/UsRoOimAnbhCQvnJN/kqhsNoqT4Ig22=");
        }

        #endregion
        #region Свойства

        public string VendorCode
        {
            get { return _validateString; }
        }

        #endregion
        #region Методы

        /// <summary>
        /// Версия установленного обновления
        /// </summary>
        /// <param name="key">ключ</param>
        /// <returns></returns>
        public int HaspCurrentVersion(ulong key)
        {
            // The scope limits the query to one key on the local license manager; key is written
            // as its decimal ulong value, so 12345 gives <hasp id="12345" />.
            var info =
            "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>"
            + "<haspscope>"
            + "      <license_manager hostname=\"localhost\">"
            + string.Format("\t\t\t<hasp id=\"{0}\" />", key)
            + "      </license_manager>"
            + "</haspscope>";

            // The format asks only for the id and updatecounter attributes under a hasp_info root,
            // which the parsing below reads back.
            var scope = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>"
                        + "<haspformat root=\"hasp_info\">"
                        + "<hasp>"
                        + "     <attribute name=\"id\" />"
                        + "     <attribute name=\"updatecounter\" />"
                        + "</hasp>"
                        + "</haspformat>";

            string content = null;

            var status = Hasp.GetInfo(info, scope, VendorCode, ref content);
            // An empty scope result means no key with this id was found; it is returned as 0
            // rather than an error, so it reads the same as a counter of 0.
            if (status == HaspStatus.ScopeResultsEmpty)
            {
                return 0;
            }

            if (status != HaspStatus.StatusOk)
            {
                throw new ServerCoreException(string.Format("Error searching for a key ({0}). {1} jfaoi43thO9WTHEJ", key, status));
            }

            // The response is read through a dynamic wrapper; the id and updatecounter values are
            // cast to string before parsing.
            dynamic xmlString = Gardalor.DynamicXmlParser.CreateFromString(content, false);
            ulong thisKey;

            // Rejects an answer for a different key: the id must parse as ulong and equal the
            // requested key. On a parse failure thisKey is 0 in the message.
            if (!ulong.TryParse((string)xmlString.hasp["id"], out thisKey) || thisKey != key)
            {
                throw new ServerCoreException($"Driver for the key ({key}) The incorrect XML key identifier is returned ({thisKey}).");
            }

            int hNum;
            // On a parse failure hNum is 0, so the exception text shows 0 and not the raw
            // attribute value.
            if (!int.TryParse((string)xmlString.hasp["updatecounter"], out hNum))
            {
                throw new ServerCoreException($"Driver for the key ({key}) The incorrect XML of the number of updates is returned ({hNum}).");
            }

            return hNum;
        }

        /// <summary>
        /// Id ключа
        /// </summary>
        /// <returns></returns>
        public string GetHostFingerprint()
        {
            string response = null;

            // The scope names only the local license manager with no key id, and the
            // host_fingerprint format asks for this machine's fingerprint; the XML response is
            // returned unchanged.
            var status = Hasp.GetInfo(
                "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>"
                + "<haspscope>"
                + "\t<license_manager hostname=\"localhost\" />"
                + "</haspscope>"
                , "<haspformat format=\"host_fingerprint\"/>"
                , VendorCode
                , ref response);

            // Any status other than StatusOk throws, with the status appended to the fixed
            // identifier text.
            return status == HaspStatus.StatusOk 
                ? response 
                : throw new ServerCoreException($"0F644981-7D51-47D1-AB31-C7BE2E319C5F ({status})");
        }

        /// <summary>
        /// Получить информацию об обновлении
        /// </summary>
        /// <param name="v2CUpdateId"></param>
        /// <returns></returns>
        public string GetUpdateInfo(string v2CUpdateId)
        {
            // The caller's id goes inside an XML attribute, so it is escaped with
            // SecurityElement.Escape; a quote or < in it would otherwise break the scope document.
            string scope =
                "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>"
                + "<haspscope>"
                + "\t<hasp id=\"" + SecurityElement.Escape(v2CUpdateId) + "\" />"
                + "</haspscope>";
            string response = null;
            HaspStatus status = Hasp.GetInfo(scope, "<haspformat format=\"updateinfo\"/>", VendorCode, ref response);
            switch (status)
            {
                // RequestNotSupported gives an empty string rather than an exception, so callers
                // must treat an empty result as no information.
                case HaspStatus.RequestNotSupported:
                    return string.Empty;
                case HaspStatus.StatusOk:
                    return response;
                default:
                    throw new ServerCoreException(string.Format("1ACC27AA-3122-4257-AC23-C41255A4C254 ({0})", status));
            }
        }


        /// <summary>
        /// Элекктронный ключ с аппаратной привязкой
        /// </summary>
        /// <param name="v2CUpdates"></param>
        /// <param name="keyNumber"></param>
        public void ApplyUpdates(List<byte[]> v2CUpdates, ulong keyNumber)
        {
            // IsLastUpdate already sends the last package to the key. When that status is
            // accepted, && lets the login check run, and if it also succeeds the full list is
            // skipped. Otherwise SendUpdates resends every package from the first, including the
            // last one again. An empty list throws from Last() before anything is sent.
            if (IsLastUpdate(v2CUpdates, keyNumber) && CheckLoginStatus(keyNumber) == KeyLoginStatus.Success) { return; }
            SendUpdates(v2CUpdates, keyNumber);
        }

        public bool HasExtendedFeatures(ulong keyNumber)
        {
            // The scope selects the key by its numeric id; the format lists the key id and each
            // feature's id under a hasp_info root.
            var scope = $"<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                $"<haspscope>" +
                $"      <hasp id=\"{keyNumber}\" />" +
                $"</haspscope>";
            var info =
                "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>"+
                "<haspformat root=\"hasp_info\">"+
                "\t<hasp>"+
                "\t\t<attribute name=\"id\"/>"+
                "\t\t<feature>"+
                "\t\t\t<attribute name=\"id\" />"+
                "\t\t</feature>"+
                "\t</hasp>"+
                "</haspformat>";

            string content = null;
            var status =
                Hasp.GetInfo(scope, info, VendorCode, ref content);
            switch (status)
            {
                case HaspStatus.StatusOk:
                // ScopeResultsEmpty takes the same path as success, so the returned content is
                // parsed either way.
                case HaspStatus.ScopeResultsEmpty:
                    var document = new XmlDocument();
                    document.LoadXml(content);
                    // GetElementsByTagName counts feature elements anywhere in the response; three
                    // features give true, two give false.
                    return document.GetElementsByTagName("feature").Count > 2;
                default:
                    throw new ServerCoreException(
                        string.Format("Error searching for a key ({0}). {1} jfaoi43thO9WTHEJ", keyNumber, status));
            }
        }

        #region Защита для Х64

        /// <summary>
        /// Проверка входа пользователя по ключу
        /// </summary>
        /// <param name="v2cUpdateId">id ключа</param>
        /// <returns></returns>
        public bool CanLogin(ulong v2cUpdateId)
        {
            // True only when a login to feature 36 on this key succeeds; expiry and errors both
            // give false.
            return LoginFeature(v2cUpdateId, 36) == KeyLoginStatus.Success;
        }

        /// <summary>
        /// Тестировать работу ключа
        /// </summary>
        /// <param name="key">Ключ</param>
        /// <returns></returns>
        public KeyLoginStatus CheckLoginStatus(ulong key)
        {
            // Feature 2 is tried first, and feature 1 only when the result is Error. A KeyExpired
            // result from feature 2 is returned without trying feature 1. Example: feature 2 gives
            // Error and feature 1 logs in, so the result is Success.
            var result = LoginFeature(key, 2);
            if (result == KeyLoginStatus.Error)
            {
                result = LoginFeature(key, 1);
            }

            return result;
        }

        /// <summary>
        /// Проверка входа пользователя по ключу
        /// </summary>
        /// <param name="v2CUpdates">обновления</param>
        /// <param name="v2cUpdateId">id ключа</param>
        /// <returns></returns>
        private bool IsLastUpdate(IEnumerable<byte[]> v2CUpdates, ulong v2cUpdateId)
        {
            // Last() throws InvalidOperationException on an empty sequence, so at least one
            // package is required.
            var update = v2CUpdates.Last();
            _log.Debug($"We start setting the key update ({v2cUpdateId}), byte: {update.Length}");
            // Each package is raw bytes of V2C text, decoded as UTF-8 before Hasp.Update receives
            // it.
            var v2cUpdate = System.Text.Encoding.UTF8.GetString(update);
            HaspStatus status = SendUpdateToHasp(v2cUpdate);
            switch (status)
            {
                // These three statuses are all treated as the update being in place, so the caller
                // may skip resending the list.
                case HaspStatus.StatusOk:
                case HaspStatus.UpdateAlreadyAdded:
                case HaspStatus.UpdateTooOld:
                    _log.Debug("Successfully installed an update.");
                    return true;
                default:
                    _log.Debug("The last update is not relevant.");
                    return false;
            }
        }

        /// <summary>
        /// Отправить обновления на электронный ключ
        /// </summary>
        /// <param name="v2cUpdates">обновления</param>
        private void SendUpdates(List<byte[]> v2cUpdates, ulong v2cUpdateId)
        {
            // Packages are applied in list order. The first status other than StatusOk,
            // UpdateTooOld or UpdateAlreadyAdded throws and leaves later packages unsent, and
            // earlier ones are not rolled back.
            foreach (var update in v2cUpdates)
            {
                _log.Debug($"We start setting the key update ({v2cUpdateId}), byte: {update.Length}");
                var v2cUpdate = System.Text.Encoding.UTF8.GetString(update);
                var status = SendUpdateToHasp(v2cUpdate);
                switch (status)
                {
                    case HaspStatus.StatusOk:
                        _log.Debug("Successfully installed an update.");
                        break;
                    case HaspStatus.UpdateTooOld:
                        _log.Debug("The update was installed earlier.");

                        break;
                    case HaspStatus.UpdateAlreadyAdded:
                        _log.Debug("The update was installed earlier.");

                        break;
                    default:
                        _log.Debug("An error occurred during the installation of the key");
                        throw new ServerCoreException(string.Format("Error setting the key. {0}", status));

                }
            }
        }

        /// <summary>
        /// Отправить обновление на ключ
        /// </summary>
        /// <param name="v2CUpdate"></param>
        /// <returns></returns>
        private HaspStatus SendUpdateToHasp(string v2CUpdate)
        {
            string c = null;
            // Hasp.Update returns its acknowledgement text through c, which is only logged;
            // callers see just the status.
            var status = Hasp.Update(v2CUpdate, ref c);
            // Only StatusOk and UpdateAlreadyAdded skip the error log line, so UpdateTooOld is
            // logged as an error here although both callers accept it.
            switch (status)
            {
                case HaspStatus.StatusOk:
                case HaspStatus.UpdateAlreadyAdded:
                    break;
                default:
                    LicenseHost.ServiceHub.GetDefaultLogger().Debug($"Error setting the key. {status}");
                    break;
            }

            // Every outcome is logged with its status and acknowledgement text, whatever the
            // switch above decided.
            LicenseHost.ServiceHub.GetDefaultLogger().Debug($"Installed electronic key.({status}) {c}");
            return status;
        }

        private KeyLoginStatus LoginFeature(ulong key, int featureId)
        {
            try
            {
                var res = Aladdin.HASP.HaspFeature.FromFeature(featureId);
                // The scope pins the login to the key with this numeric id, and the feature
                // selector comes from featureId.
                string scope = @"<haspscope>   <hasp id=""" + key.ToString() + @"""/></haspscope>";
                // using disposes the Hasp handle on every return path inside the block.
                using (var hasp = new Hasp(res))
                {
                    var response = hasp.Login(VendorCode, scope);
                    if (response == HaspStatus.StatusOk)
                    {
                        return KeyLoginStatus.Success;
                    }

                    LicenseHost.ServiceHub.Debug(string.Format("Error when testing the key, {0}", response));
                    // An expired feature also sets HaspTimeProblem through ProblemReporter before
                    // KeyExpired is returned; other failures return Error only.
                    if (response == HaspStatus.FeatureExpired)
                    {
                        LicenseHost.ProblemReporter.SetProblem(ServerProblems.HaspTimeProblem, true);

                        return KeyLoginStatus.KeyExpired;
                    }

                    return KeyLoginStatus.Error;

                }
            }
            catch (Exception x)
            {
                // Any exception, from FromFeature or Login included, is logged with the key and
                // feature id and mapped to Error, which makes CheckLoginStatus fall back to
                // feature 1.
                LicenseHost.ServiceHub.LogException(x, $"25B3B859-FDD1-47A9-B305-C7FE2E4FD7EE {key} {featureId}");
                return KeyLoginStatus.Error;

            }
        }
        #endregion
        #endregion
    }
}
