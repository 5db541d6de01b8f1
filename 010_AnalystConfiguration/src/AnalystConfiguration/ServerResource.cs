/*
 * Returns server descriptions built by the mapper. It returns every server when no id was given,
 * and otherwise one server after checking that it exists in the config.
 */
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using System;
using System.Linq;

namespace AnalystConfiguration
{
    internal class ServerResource : RestEndpointBase
    {
        private readonly Guid _serverId;
        private readonly ServerMapper _mapper;

        public ServerResource(Guid serverId, ServerMapper mapper)
        {
            _serverId = serverId;
            _mapper = mapper;
        }

        public override object Get(CommonConfig cfg)
        {
            // Guid.Empty stands for the whole collection, so each configured server is mapped by
            // its own id into a list.
            if (_serverId == Guid.Empty)
            {
                return cfg.Servers.Select(server => _mapper.GetServer(cfg, server.Id)).ToList();
            }

            if (cfg.GetServer(_serverId) == null)
            {
                throw new RestNotFoundException();
            }

            return _mapper.GetServer(cfg, _serverId);
        }
    }
}
