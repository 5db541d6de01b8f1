/*
 * Routes REST paths for queues to response objects. TryMatch uses a regex to pull the first path
 * segment and an optional second one. A bare /api/queues gives the all-channels response, and a
 * GUID second segment gives a single-channel response. Anything else stays unmatched with a null
 * response.
 */
using System;
using System.Text.RegularExpressions;

namespace QueueDetection
{
internal class QueueRouteHandler : PluginHost.RequestHandlerBase, PluginHost.IRequestHandler
{
	/// <summary>
	/// Segments are word characters or hyphens. The match is unanchored, so text may come before
	/// /api. IgnoreCase only helps the literal api, because the captured segment is later compared
	/// to queues exactly.
	/// </summary>
	private static readonly Regex ResourcePathRegex = new Regex("\\/api\\/(?<firstLevelResourceName>[\\w_-]+)(\\/(?<secondLevelResourceName>[\\w_-]+))?", RegexOptions.IgnoreCase);

	private readonly PluginHost.ServerContext serverContext;

	private readonly QueueChannelRepository repository;

	public QueueRouteHandler(PluginHost.ServerContext context)
	{
		serverContext = context;
		repository = new QueueChannelRepository(context);
	}

	public bool TryMatch(string path, out PluginHost.RestResponse response)
	{
		response = null;
		Match match = ResourcePathRegex.Match(path);
		// With no match both groups are empty strings, so the comparison fails and the response
		// stays null.
		string resourceName = match.Groups["firstLevelResourceName"].Value;
		string resourceId = match.Groups["secondLevelResourceName"].Value;
		return resourceName == "queues" && TryCreateResponse(resourceId, out response);
	}

	private bool TryCreateResponse(string resourceId, out PluginHost.RestResponse response)
	{
		response = null;
		if (string.IsNullOrEmpty(resourceId))
		{
			response = new AllQueueChannelsResponse(repository);
			return true;
		}
		// Any text that parses as a GUID is accepted, and the channel name is looked up in the
		// configuration.
		if (Guid.TryParse(resourceId, out var result))
		{
			PluginHost.ChannelInfo channel = serverContext.GetConfiguration().FindChannel(result);
			response = new SingleQueueChannelResponse(repository, result, ((PluginHost.ChannelBase)channel).Name);
			return true;
		}
		// A second segment that is not a GUID, such as /api/queues/abc, leaves the path unmatched.
		return false;
	}
}
}
