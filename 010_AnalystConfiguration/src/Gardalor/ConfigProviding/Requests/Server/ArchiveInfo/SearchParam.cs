using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class SearchParam
    {
        public Guid Channel { get; set; }

    }

    /// <summary>What an archive search looks through: the channels.</summary>
    [Serializable]
    public class SearchParameters
    {
        public List<SearchParam> ChannelParams { get; set; } = new List<SearchParam>();
    }
}
