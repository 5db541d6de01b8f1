/*
 * Manages view profiles, which this code keeps as the config's SecMaps entries. Reads map them by
 * id through the mapper, Post adds new ones, Put changes existing ones, and Delete removes the one
 * named by the resource id. Post and Put accept a JSON array on the collection only. Both write
 * through UpdateViewProfile and differ only in whether the id must be absent from the config or
 * present in it.
 */
using Gardalor.Config;
using Newtonsoft.Json;
using Gardalor.Rest.Exceptions;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using System.Collections.Generic;
using System.Linq;
using System;
using ConfigStorage.Rest.Configure.Objects.System;

namespace AnalystConfiguration
{
    internal class ViewProfileResource : RestEndpointBase
    {
        private readonly Guid _viewProfileId;
        private readonly ViewProfileMapper _mapper;

        public ViewProfileResource(Guid viewProfileId, ViewProfileMapper mapper)
        {
            _viewProfileId = viewProfileId;
            _mapper = mapper;
        }

        public override object Get(CommonConfig cfg)
        {
            if (_viewProfileId == Guid.Empty)
            {
                return cfg.SecMaps.Select(secMap => _mapper.GetViewProfile(cfg, secMap.Id)).ToList();
            }

            // The id is looked up in SecMaps first, so an unknown id gives not-found instead of
            // reaching the mapper.
            var map = cfg.SecMaps.FirstOrDefault(m => m.Id == _viewProfileId);
            if (map == null)
            {
                throw new RestNotFoundException();
            }

            return _mapper.GetViewProfile(cfg, map.Id);
        }

        public override object Post(CommonConfig cfg, string body)
        {
            if (_viewProfileId != Guid.Empty)
                throw new RestNotFoundException();

            var restViewProfiles = JsonConvert.DeserializeObject<List<RestViewProfile>>(body);

            if (!restViewProfiles.Any())
            {
                throw new RestParsingException("no viewprofiles to add");
            }

            foreach (var restViewProfile in restViewProfiles)
            {
                // An empty id is replaced before the duplicate check, so generated ids are checked
                // against the config as well.
                if (restViewProfile.Id == Guid.Empty)
                {
                    restViewProfile.Id = Guid.NewGuid();
                }

                // For example, posting a profile whose id already names a map throws here, after
                // the profiles earlier in the array have already been written.
                if (cfg.SecMaps.Any(x => x.Id == restViewProfile.Id))
                    throw new RestParsingException("value of Id is incorrect (dublicate in config)");

                _mapper.UpdateViewProfile(cfg, restViewProfile);
            }

            return new RestObjectsCreated(restViewProfiles.Select(restViewProfile => restViewProfile.Id).ToList());
        }

        public override object Put(CommonConfig cfg, string body)
        {
            if (_viewProfileId != Guid.Empty)
                throw new RestNotFoundException();

            var restViewProfiles = JsonConvert.DeserializeObject<List<RestViewProfile>>(body);

            if (!restViewProfiles.Any())
            {
                throw new RestParsingException("no viewprofiles to modify");
            }

            foreach (var restViewProfile in restViewProfiles)
            {
                // All over SecMaps is true only when no map has this id, which includes the case
                // where SecMaps is empty.
                if (cfg.SecMaps.All(x => x.Id != restViewProfile.Id))
                    throw new RestParsingException($"value of {nameof(restViewProfile.Id)} ({restViewProfile.Id}) is incorrect, bacause viewprofile is not found in config");

                _mapper.UpdateViewProfile(cfg, restViewProfile);
            }

            return string.Empty;
        }

        public override void Delete(CommonConfig cfg)
        {
            // Gives not-found when no map matches the resource id.
            var map = cfg.SecMaps.FirstOrDefault(x => x.Id == _viewProfileId);
            if (map == null)
            {
                throw new RestNotFoundException();
            }

            cfg.RemoveMap(map);
        }
    }
}
