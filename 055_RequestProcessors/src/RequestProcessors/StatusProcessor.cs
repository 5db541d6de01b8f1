/*
 * Answers a plain-text status report with the server name, the localized system state, the local
 * server time and a fixed version string. The name comes from the general config when it exists,
 * otherwise a default is used. The state enum value is turned into its Description attribute text
 * or its member name, and that text is used as a localization key.
 */
using System;
using Gardalor.ClientServer;
using System.Net;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using Gardalor.Config;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "status",
        RequestProcessorType = typeof(StatusProcessor))]
    class StatusProcessor : RequestProcessorBase
    {
        private readonly IGeneralConfigParamsReader _generalConfigReader;
        private readonly ServerStateProvider _sysStatusProvider;

        public StatusProcessor(IGeneralConfigParamsReader generalConfigReader, ServerStateProvider sysStatusProvider)
        {
            this._generalConfigReader = generalConfigReader;
            _sysStatusProvider = sysStatusProvider;
        }

        public override void ProcessRequest()
        {
            string serverName = ErrorMessages.ServerNames.GetDefaultServerName();
            if (_generalConfigReader.ConfigExists)
            {
                serverName = _generalConfigReader.Name;
            }
            string systemStatus = GetEnumDescription(_sysStatusProvider.GetState());

            // Server time is converted to local time before being formatted into the report.
            var currentDateTime = ServerCoreAccessor.GetCurrentTime().ToLocalTime();
            // Each line is a localized label followed by its value; the version is a literal.
            string response = ErrorMessages.Localizer.CurrentCulture.StatusServer() + " " + serverName + Environment.NewLine +
                              ErrorMessages.Localizer.CurrentCulture.StatusAgeliSystemStatus() + " " + systemStatus + Environment.NewLine +
                              string.Format("{0} {1}{2}", ErrorMessages.Localizer.CurrentCulture.DateTimeServerTime(), currentDateTime,
                                  Environment.NewLine) +
                              ErrorMessages.Localizer.CurrentCulture.StatusAgeliVersion() + ": 3.6.84";

            WriteResultAndClose(HttpStatusCode.OK, response);
        }

        private static string GetEnumDescription(Enum value)
        {
            string description = GetDecsription(value);
            return ErrorMessages.LocalizationManager.GetCurrent().Get(description);
        }

        /// <summary>
        /// For example, a member marked [Description("Ok")] yields "Ok", and a member without the
        /// attribute yields its own name.
        /// </summary>
        private static string GetDecsription(Enum value)
        {
            var descriptionAttributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(
                typeof(DescriptionAttribute), false);
            if (descriptionAttributes.Length > 0)
            {
                return ((DescriptionAttribute)descriptionAttributes[0]).Description;
            }

            return value.ToString();
        }
    }
}
