using System;
using System.Web;
using Gardalor;

using Logging;
using ServerCore;

namespace Gardalor.ClientServer.XmlProcessors
{
    /// <summary>
    /// A base class of query handlers.
    /// </summary>
    [System.Serializable]
    [ClientData]
    public class XmlQueryProcessor
    {
        /// <summary>
        /// Query name.
        /// </summary>
        protected string queryName;

        /// <summary>
        /// XmlQueryProcessor constructor.
        /// </summary>
        /// <param name="queryName">Query name.</param>
        public XmlQueryProcessor(string queryName)
        {
            // Stored so each result echoes the query name back to the client.
            this.queryName = queryName;
        }

        /// <summary>
        /// Returns a query handler of the calling type according to the name of the query.
        /// </summary>
        /// <param name="archiveEventsReader">An object of the ArchiveEventFinder class for reading event data from archive.</param>
        /// <param name="queryName">Query name.</param>
        /// <returns>Returns a command handler.</returns>
        public static XmlQueryProcessor GetXmlQueryProcessor(ArchiveEventFinder archiveEventsReader, string queryName)
        {
            // Names match exactly and are case-sensitive; "stub" gives the base handler, which
            // succeeds without doing anything.
            if(queryName == "stub")
            {
                return new XmlQueryProcessor(queryName);
            }
            else if (queryName == "get_people_counters")
            {
                // Only this handler uses archiveEventsReader; the others ignore it, so it can be
                // null for them.
                return new PeopleCountersQueryProcessor(archiveEventsReader, queryName);
            }
            else if (queryName == "check_client_version")
            {
                return new CheckClientVersionQueryProcessor(queryName);
            }
            else if (queryName == "check_is_update_available")
            {
                return new CheckIsUpdateAvailableQueryProcessor(queryName);
            }

            // Unknown names return null, so callers must check for null before calling NeedAuth or
            // ProcessXmlQuery.
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether there is a need for authorization.
        /// </summary>
        /// <value>
        ///   <c>true</c> if request requires authorization; otherwise, <c>false</c>.
        /// </value>
        public virtual bool NeedAuth
        {
            get
            {
                // The default is no authorization, so a new handler that forgets to override this
                // is open to unauthenticated clients.
                return false;
            }
        }

        /// <summary>
        /// Processes the Xml query.
        /// </summary>
        /// <param name="queryParams">A dynamic command parameters object.</param>
        /// <returns>XmlQueryResult.</returns>
        public virtual XmlQueryResult ProcessXmlQuery(dynamic queryParams)
        {
            return new XmlQueryResult(queryName, true, "Request successfully done");
        }
    }
}
