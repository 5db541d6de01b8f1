/*
 * Maps a /configure URL to the endpoint object that serves it. One regex splits the path, without
 * its query string, into a resource name, an optional id, an optional sub-resource name and a
 * second optional id. The names choose the endpoint class and the ids are passed to it. Mappers
 * and controllers are created once per router and shared by every endpoint it returns.
 */
namespace AnalystConfiguration
{
    using System;
    using System.Text.RegularExpressions;
    using Gardalor.Rest.Exceptions;
    using Gardalor.Scenario;

    internal class RequestRouter
    {
        private readonly ChannelRestController mChannelRestController;
        private readonly ManufacturerListBuilder mManufacturerListBuilder;
        private readonly UserGroupRestMapper mUserGroupMapper;
        private readonly PeopleCounterMapper mPeopleCounterMapper;
        private readonly ScenarioChannelMapper mScenarioChannelMapper;
        private readonly ChannelConfigMapper mChannelConfigMapper;
        private readonly ServerMapper mServerMapper;
        private readonly UserMapper mUserMapper;
        private readonly ViewProfileMapper mViewProfileMapper;
        private readonly MonitoringMapper mMonitoringMapper;

        public RequestRouter(ConfigUpdates.IConfigStorage archive)
        {
            // The same channel controller is shared with ChannelConfigMapper and with the channel
            // endpoints below. The storage is also passed to ManufacturerListBuilder.
            mChannelRestController = new ChannelRestController(archive);
            mChannelConfigMapper = new ChannelConfigMapper(mChannelRestController);
            mViewProfileMapper = new ViewProfileMapper();
            mUserMapper = new UserMapper();
            mUserGroupMapper = new UserGroupRestMapper();
            mServerMapper = new ServerMapper();
            mScenarioChannelMapper = new ScenarioChannelMapper(new EnumNameConverter(),
                                                               new ScenarioConditionComparisonProvider(),
                                                               new ArchiveDbTypeChecker());
            mPeopleCounterMapper = new PeopleCounterMapper();
            mManufacturerListBuilder = new ManufacturerListBuilder(archive);
            mMonitoringMapper = new MonitoringMapper();
        }

        public RestEndpointBase Route(string url)
        {
            // Example: "/configure/channels/<guid>/scenarios" gives "channels", the guid text,
            // "scenarios" and an empty fourth group, while "/configure/users" gives only "users".
            // If nothing matches, every group value is empty and the switch falls through to
            // not-found.
            var match = Regex.Match(GetPathFromUrl(url), @"\/configure\/(?<param1Name>[\w-]*)\/?(?<param1value>\S[^\/]*)?\/?(?<param2Name>\w*)?\/?(?<param2Value>\S[^\/]*)?");

            // Every group is named, so the groups are numbered 1 to 4 in the order they appear in
            // the pattern.
            var param1 = match.Groups[1].Value;
            var param1Value = match.Groups[2].Value;
            // An absent id becomes Guid.Empty, meaning the collection. Text that is not a GUID, as
            // in "/configure/channels/abc", ends in not-found.
            if (!IsParse(param1Value, out var guid1))
            {
                throw new RestNotFoundException();
            }

            var param2 = match.Groups[3].Value;
            var param2Value = match.Groups[4].Value;
            if (!IsParse(param2Value, out var guid2))
            {
                throw new RestNotFoundException();
            }

            // An unknown name, or a known name with an unlisted sub-resource, reaches a break and
            // then the not-found throw at the end.
            switch (param1)
            {
                case "channels":
                    {
                        if (string.IsNullOrEmpty(param2))
                        {
                            return new ChannelsRequest(guid1, mChannelRestController);
                        }

                        if (param2 == "scenarios")
                        {
                            return new ChannelScenariosEndpoint(guid1, mScenarioChannelMapper);
                        }

                        if (param2 == "peoplecounter")
                        {
                            return new PeopleCounterChannelRequest(guid1, mPeopleCounterMapper);
                        }

                        if (param2 == "facescomplete")
                        {
                            return new PrimaryChannelResource(guid1);
                        }

                        if (param2 == "platescomplete")
                        {
                            return new TertiaryChannelResource(guid1);
                        }

                        if (param2 == "queuecounter")
                        {
                            return new SecondaryChannelResource(guid1);
                        }

                        if (param2 == "visitors")
                        {
                            return new MirrorChannelResource(guid1);
                        }

                        break;
                    }

                case "remove-cameras-and-their-users":
                    {
                        // This route exists only when the archive access policy allows camera
                        // removal; otherwise it gives not-found.
                        if (AppEnvironment.ArchiveAccessPolicy.CanRemoveCameras())
                        {
                            return new RemoveCamerasEndpoint();
                        }

                        break;
                    }

                case "groups":
                    {
                        if (string.IsNullOrEmpty(param2))
                        {
                            return new UserGroupsEndpoint(guid1, mUserGroupMapper);
                        }

                        if (param2 == "users")
                        {
                            // The nested users route receives both ids: the group id and the
                            // optional user id.
                            return new SingleGroupsUsersHandler(guid1, guid2, mUserMapper);
                        }

                        break;
                    }

                // The users, secobjects, viewprofiles and devicemanufacturers routes ignore any
                // sub-resource segment.
                case "users":
                    {
                        return new UserResource(guid1, mUserMapper);
                    }

                case "secobjects":
                    {
                        return new SecObjectsEndpoint(guid1, mChannelConfigMapper);
                    }

                case "servers":
                    {
                        if (string.IsNullOrEmpty(param2))
                        {
                            return new ServerResource(guid1, mServerMapper);
                        }

                        if (param2 == "channels")
                        {
                            return new ServerChannelsEndpoint(guid1, guid2, mChannelRestController);
                        }

                        break;
                    }

                case "viewprofiles":
                    {
                        return new ViewProfileResource(guid1, mViewProfileMapper);
                    }

                case "devicemanufacturers":
                    {
                        return new RootChannelEndpoint(guid1, mManufacturerListBuilder);
                    }

                case "monitoring":
                    {
                        // Monitoring has no per-item form, so any id gives not-found.
                        if (guid1 != Guid.Empty)
                        {
                            throw new RestNotFoundException();
                        }

                        return new MonitoringEndpoint(mMonitoringMapper);
                    }
            }

            throw new RestNotFoundException();
        }

        /// <summary>
        /// Strips the query string so that it never reaches the regex.
        /// </summary>
        private static string GetPathFromUrl(string url)
        {
            var index = url.IndexOf('?');
            if (index < 0)
            {
                return url;
            }

            return url.Substring(0, index);
        }

        /// <summary>
        /// Returns true with Guid.Empty for a null or empty value and true with the parsed GUID for
        /// valid text. It returns false otherwise.
        /// </summary>
        private bool IsParse(string guidValue, out Guid guid)
        {
            guid = Guid.Empty;
            if (string.IsNullOrEmpty(guidValue))
            {
                return true;
            }

            return Guid.TryParse(guidValue, out guid);
        }
    }
}
