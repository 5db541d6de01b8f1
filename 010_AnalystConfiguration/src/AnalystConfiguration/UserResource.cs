/*
 * Exposes user accounts as a REST collection. Reads map config users through the mapper, Post and
 * Put take a JSON array of users, and deletes remove users by the resource id or by a JSON array
 * of ids. Post and Put work only on the collection, so a non-empty id yields not-found.
 * Authorization lets the four basic verbs pass on editions other than Lite and Standard and sends
 * every other case to the REST configuration check.
 */
using Gardalor.Action_;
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
    internal class UserResource : RestEndpointBase
    {
        private readonly Guid _id;
        private readonly UserMapper _mapper;

        public UserResource(Guid id, UserMapper mapper)
        {
            _id = id;
            _mapper = mapper;
        }

        public override void Authorize(AppEnvironment.ISystemContext context, ILicenseParametersReader licenseReader, HttpRequestMethod method)
        {
            var edition = licenseReader.LicenseParameters.SystemEdition;
            // For example, a Get on the Standard edition counts as limited, so the check runs. A
            // method outside the four basic ones runs the check on any edition.
            var isLimitedEdition = edition == SystemEditions.Lite || edition == SystemEditions.Standard;

            var isBasicMethod = method == HttpRequestMethod.Get
                || method == HttpRequestMethod.Post
                || method == HttpRequestMethod.Put
                || method == HttpRequestMethod.Delete;

            if (isBasicMethod && !isLimitedEdition)
            {
                return;
            }

            EnsureRestConfigurationEnabled(context, licenseReader);
        }

        public override object Get(CommonConfig cfg)
        {
            if (_id == Guid.Empty)
            {
                // Without an id, the list holds the shorter descriptions from GetUserDescription,
                // not the GetUser output used for a single user.
                return cfg.Users.Select(userCfg => _mapper.GetUserDescription(userCfg)).ToList();
            }

            User user = cfg.GetUserById(_id);
            if (user == null)
            {
                throw new RestNotFoundException();
            }

            return _mapper.GetUser(user);
        }

        public override object Post(CommonConfig cfg, string body)
        {
            if (_id != Guid.Empty)
                throw new RestNotFoundException();

            // The body must be a JSON array of users, and an empty array is rejected with a
            // parsing error.
            var restUsers = JsonConvert.DeserializeObject<List<RestUser>>(body);

            if (!restUsers.Any())
            {
                throw new RestParsingException("no users to add");
            }

            foreach (var restUser in restUsers)
            {
                // An empty id is replaced before the user is added, so the created-ids result
                // never contains Guid.Empty and keeps the request order.
                if (restUser.Id == Guid.Empty)
                {
                    restUser.Id = Guid.NewGuid();
                }

                _mapper.AddUser(cfg, restUser);
            }

            return new RestObjectsCreated(restUsers.Select((user) => user.Id).ToList());
        }

        public override object Put(CommonConfig cfg, string body)
        {
            if (_id != Guid.Empty)
                throw new RestNotFoundException();

            var restUsers = JsonConvert.DeserializeObject<List<RestUser>>(body);

            if (!restUsers.Any())
            {
                throw new RestParsingException("no users to modify");
            }

            // Each user is checked and then updated in turn, so an unknown id stops the loop after
            // the earlier users in the array were already updated.
            foreach (var restUser in restUsers)
            {
                if (cfg.GetUserById(restUser.Id) == null)
                {
                    throw new RestParsingException($"user {restUser.Id:D} is not found in config");
                }

                _mapper.UpdateUser(cfg, restUser);
            }

            return string.Empty;
        }

        /// <summary>
        /// Removes the single user named by the resource id, and gives not-found when the config
        /// has no user with that id.
        /// </summary>
        public override void Delete(CommonConfig cfg)
        {
            var user = cfg.GetUserById(_id);
            if (user == null)
            {
                throw new RestNotFoundException();
            }

            cfg.RemoveUser(user);
        }


        public override void Delete(CommonConfig cfg, string body)
        {
            // The body is a JSON array of user ids.
            var userIds = JsonConvert.DeserializeObject<List<Guid>>(body);

            if (!userIds.Any())
            {
                throw new RestParsingException("empty user id list");
            }

            var removeUsers = new List<User>();

            // Every id is resolved before anything is removed, so one unknown id throws while this
            // call leaves the config unchanged.
            foreach (var userId in userIds)
            {
                var user = cfg.GetUserById(userId);
                if (user == null)
                {
                    throw new RestNotFoundException($"user {userId:D} is not found in config");
                }
                removeUsers.Add(user);
            }

            foreach (var user in removeUsers)
            {
                cfg.RemoveUser(user);
            }
        }
    }
}
