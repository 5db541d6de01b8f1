/*
 * Generic envelope for GraphQL replies. The loader reads Data and copes with it being null.
 */
using System;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class GraphqlResponseWrapper<TData>
    {
        public TData Data { get; set; }
    }
}
