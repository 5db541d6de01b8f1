/*
 * Serves the archivefragments request. It runs authentication, channel and archive-permission
 * checks, then parses a time range from the request parameters. It asks the archive provider for
 * the channel's original fragments in that range and returns them as a list.
 * ArchiveTimeRangeProcessor holds the parsed range, so ValidateRequest must succeed before
 * FromTime and ToTime are read. A parse failure is reported either through the SendError callback
 * or as a ParameterParseException, and either way the request ends without a body. ResponseContext
 * picks the final format from the parameters and Accept types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.Config;

namespace CameraStreamsStatistics
{
    [RawRequestProcessorRegInfo(NeedAuth = true, NeedLicense = false, RequestName = "archivefragments",
        RequestProcessorType = typeof(ArchiveFragmentsProcessor))]
    public class ArchiveFragmentsProcessor : ServerCore.RequestProcessorBase
    {
        /// <summary>
        /// Parsed once per request by ValidateRequest; its FromTime and ToTime feed
        /// BuildFragmentsList.
        /// </summary>
        private readonly ArchiveTimeRangeProcessor _timeRange;
        private readonly Imaging.IArchiveProvider _archiveProvider;

        public ArchiveFragmentsProcessor(ServerCore.RequestContext context, IAuthorizator authorizator,
            IChannelsConfigReader channelsConfig,
            Imaging.IArchiveProvider archiveProvider) : base(context, authorizator, channelsConfig)
        {
            _archiveProvider = archiveProvider;
            _timeRange = new ArchiveTimeRangeProcessor(channelsConfig);
        }

        protected override void AfterConstruct()
        {
            // Defaults that ProcessRequest may replace with the negotiated content type; the other
            // headers ask clients and proxies not to cache the list.
            GetResponse().SetContentType("text/xml");
            GetResponse().AddHeader("Cache-Control", "no-cache,no-store,max-age=0,must-revalidate");
            GetResponse().AddHeader("Pragma", "no-cache");
            GetResponse().AddHeader("Expires", "Sat, 26 Jul 1997 05:00:00 GMT");

            base.AfterConstruct();
        }

        private bool ValidateRequest()
        {
            if (!CheckAuthentication())
            {
                return false;
            }
            if (!CheckChannel())
            {
                return false;
            }
            if (!CheckArchivePermission())
            {
                return false;
            }

            // The checks stop at the first failure; the range parse comes last, reports its
            // problems through SendError and returns false.
            return _timeRange.TryParseParameters(GetParameters(), SendError);
        }

        public override void ProcessRequest()
        {
            Imaging.DebugLog.Write("ArchiveFragments", Array.Empty<string>());

            // The request body is not read anywhere here, so the input stream is closed before any
            // work.
            GetRequest().GetInputStream().Close();

            ServerCore.ResponseContext responseContext;
            byte[] data;

            try
            {
                if (!ValidateRequest())
                {
                    return;
                }
            }
            catch (ParameterParseException ex)
            {
                SendError(ex.Message);
                return;
            }

            var fragmentsList = BuildFragmentsList(_timeRange.FromTime, _timeRange.ToTime);

            responseContext = ServerCore.ResponseContext.Create(GetParameters(), GetRequest().GetAcceptTypes(), true);
            data = ServerCore.RequestProcessorBase.SerializeXml(fragmentsList, responseContext);

            GetResponse().SetContentType(responseContext.GetContentType());
            GetResponse().SetContentLength(data.Length);
            GetResponse().GetOutputStream().Write(data, 0, data.Length);
        }

        protected virtual SymeZo.RequestProcessors.XmlFragmentsList BuildFragmentsList(DateTime fromTime, DateTime toTime)
        {
            var authInfo = GetUser().GetAuthInfo();
            var fragments = _archiveProvider.GetArchive(authInfo).GetOriginalFragments(GetChannelId(), fromTime, toTime,
                50000, authInfo);
            var result = new SymeZo.RequestProcessors.XmlFragmentsList();
            // A null result from the archive yields an empty list rather than an error.
            if (fragments != null)
            {
                foreach (var fragment in fragments)
                {
                    // Each fragment gets a fresh random Id, so the same fragment carries a
                    // different Id in every response; its times come from the begin and end links.
                    result.Fragments.Add(new SymeZo.RequestProcessors.XmlFragment
                    {
                        Id = Guid.NewGuid(),
                        FromTime = fragment.begLink.Timestmp,
                        ToTime = fragment.endLink.Timestmp,
                    });
                }
            }

            return result;
        }
    }
}

namespace SymeZo.RequestProcessors
{
    [Serializable]
    [XmlType("ArchiveFragmentsList")]
    [Gardalor.Common.SerializationMarker]
    public class XmlFragmentsList
    {
        [XmlArray]
        public List<XmlFragment> Fragments = new List<XmlFragment>();
    }

    [Serializable]
    [XmlType("ArchiveFragment")]
    [Gardalor.Common.SerializationMarker]
    public class XmlFragment
    {
        public Guid Id;
        public DateTime FromTime;
        public DateTime ToTime;
    }
}
