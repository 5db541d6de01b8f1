using System;
using System.Linq;
using System.Dynamic;
using Gardalor;
using Logging;
using ServerCore;

using ApplicationInfo = ServerCore.ApplicationInfo;
namespace Gardalor.ClientServer.XmlProcessors
{
    /// <summary>
    /// Checks whether a client update is available.
    /// </summary>
    /// 
    /// <seealso cref="Gardalor.ClientServer.XmlProcessors.XmlQueryProcessor" />
    /// 
    /// <seealso cref="ServerCore.ILoggable" />
    [System.Serializable]
    [ClientData]
    class CheckIsUpdateAvailableQueryProcessor : XmlQueryProcessor , ILoggable
    {
        /// <summary>
        /// A static variable that defines the logging method for the current query.
        /// </summary>
        private static readonly Logger Logger;

        /// <summary>
        /// CheckIsUpdateAvailableQueryProcessor constructor.
        /// </summary>
        /// 
        /// <param name="queryName">Request name.</param>
        public CheckIsUpdateAvailableQueryProcessor(string queryName) : base(queryName) {}

        /// <summary>
        /// Overrides the base default explicitly so the update check can be answered before a
        /// client has logged in.
        /// </summary>
        public override bool NeedAuth
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Static class constructor.
        /// Initializes the static logger variable. 
        /// </summary>
        static CheckIsUpdateAvailableQueryProcessor()
        {
            Logger = LoggerFactory.GetLogger("AutoUpdate");
        }

        /// <summary>
        /// Determines if there is a new version of the client.
        /// </summary>
        /// 
        /// <param name="queryParams">A dynamic command parameters object.</param>
        /// 
        /// <returns>XmlQueryResult.</returns>
        /// 
        /// <exception cref="Gardalor.GardalorException">Not set the IS_X64 or Need_Packages field</exception>
        public override XmlQueryResult ProcessXmlQuery(dynamic queryParams)
        {
            // reading the 'is_x64' from the request
            string is_x86 = queryParams.is_x64;

            // Only null or empty is rejected; any other value counts as 32-bit unless it is
            // exactly "1".
            if(String.IsNullOrEmpty(is_x86))
            {
                throw new GardalorException("Not set the IS_X64 field");
            }

            string need_packages = queryParams.need_packages;

            if (string.IsNullOrEmpty(need_packages))
            {
                throw new GardalorException("No Found Need_Packages Field");
            }

            // Kept when package_type is absent, empty or unparseable, because a failed TryParse is
            // ignored here.
            AutoUpdateType update_target_type = AutoUpdateType.EXTERNAL_EXE_PACK;

            if (!string.IsNullOrEmpty(queryParams.package_type))
            {
                // package_type is dynamic, so this call binds at run time; a non-string value
                // fails binding instead of returning false.
                Enum.TryParse(queryParams.package_type, out update_target_type);
            }
            // forming a class object corresponding to a specific update
            UpdateType update_obj = new UpdateType()
            {
                UpdateLevel = (need_packages == "1" ? AutoUpdateLevels.PACK : AutoUpdateLevels.EXE),         // Default EXE.

                Is64Bit = is_x86 == "1",

                UpdateTargetType = update_target_type // Default EXTERNAL_EXE_PACK.
            };

            XmlQueryResult result = new XmlQueryResult(queryName, true, "");

            // get information on whether this update exists
            bool is_exists = ClientUpdateInfo.IsUpdaterAvailable(null)
                && ClientUpdateInfo.IsUpdateDescriptionAvailable()
                && ClientUpdateInfo.IsUpdateAvailable(update_obj);

            // Lookups run in order and stop at the first false, so the package check runs only
            // when the updater and description are both available.
            result.AddField("is_exists", (is_exists? "1" : "0"));                   // boolean field (1/0) responsible for the presence or absence of an update

            // The version fields are literals, added whether or not an update exists, so the
            // client always gets them.
            result.AddField(NetworkAddressHelper.ApiVersionField, "3.6.84");

            result.AddField(NetworkAddressHelper.ProductVersionField, "1.12");

            result.AddField(NetworkAddressHelper.PlatformField, ApplicationInfo.GetInstance().GetPlatformName());

            return result;
        }

        Logger ILoggable.LoggerInstance
        {
            get
            {
                return Logger;
            }
        }

        string ILoggable.GetFormattedLogStr(string info)
        {
           return info;
        }
    }
}
