/*
 * Serves the car-group REST resource. Get reads the optional filter, offset and portion query
 * parameters and fetches matching groups from the recognition database that the base class picks.
 * It pages those groups with Paginator and maps the page to a CarsGroupsPortion of short
 * descriptions. Post checks edit rights, deserializes a DetailedGroupDescription and rejects
 * duplicate or empty names. It then fills in defaults, stores a new CarGroup and returns the
 * request object updated with the stored values.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using Framework;
using PlateRecognition.Common;
using PlateRecognition.Server.Rest.JsonObjects;

namespace PlateDatabase
{
    /// <summary>
    /// Класс обработчиков веб-запросов, связанных с группами автомобилей.
    /// </summary>
    internal class CarGroupsHandler : ModuleRequestHandlerBase
    {
        /// <summary>
        /// Injected serializer, used in this class only by Post to read the request body.
        /// </summary>
        private readonly IJsonSerializer _serializer;

        public CarGroupsHandler(ICarLookup server, IJsonSerializer serializer) : base(server)
        {
            _serializer = serializer;
        }

        public override object Get()
        {
            // получить базу данных модуля распознавания
            var autoModule = GetRecognitionDatabase();
            var filterQuery = QueryParameterExtensions.GetFilter(Context);
            IFilter<CarGroup> carGroupsFilter;
            // A non-empty filter string is parsed by FilterFactory; otherwise a CompositeFilter
            // built with no parts is passed to GetGroups.
            if (!string.IsNullOrEmpty(filterQuery))
            {
                carGroupsFilter = FilterFactory.ParseGroupFilters(filterQuery);
            }
            else
            {
                var unfilteredCarGroups = new CompositeFilter<CarGroup>();
                carGroupsFilter = unfilteredCarGroups;
            }

            var allGroups = autoModule.GetGroups(carGroupsFilter);

            var offset = QueryParameterExtensions.GetOffset(Context);
            var portion = QueryParameterExtensions.GetPortion(Context);
            // Paginator copies all groups into a list; for example 25 groups with offset 20 and
            // portion 10 give items 20 to 24 and a Portion of 5.
            var groupsPortions = new Paginator<CarGroup>(allGroups).Page(offset, portion);

            return CreateCarsGroupsPortion(groupsPortions);
        }

        public override object Post(string requestBody)
        {
            // Edit rights are checked before the body is parsed, so a caller without them gets a
            // forbidden error even when the body is malformed.
            EnsureCanEditDatabase();
            DetailedGroupDescription group;
            try
            {
                group = _serializer.Deserialize<DetailedGroupDescription>(requestBody);
            }
            catch (System.Exception)
            {
                // Any deserialization failure is reported as a parsing error, and the original
                // exception is not kept.
                throw new RestParsingException("error in the request body.");
            }
            var db = GetRecognitionDatabase();
            // Names are compared with ordinal, case-sensitive equality against every stored group.
            if (db.GetAllGroups().Any(gr => gr.Name == group.Name))
                throw new RestParsingException("similar name records cannot be added to the group database.");
            if (string.IsNullOrEmpty(group.Name))
                throw new RestParsingException("group name required in request.");

            // A missing color falls back to ffffffff, which is eight hex digits and so passes
            // ParseColor's length check; the echoed Color stays the hex string as sent, not a
            // reformatted one.
            var hex = group.Color ?? "ffffffff";
            var color = ParseColor(hex);
            // Null and false both become false.
            var intercept = group.Intercept is true;
            var openBarrier = group.OpenBarrier is true;
            var externalId = group.ExternalId ?? string.Empty;
            var externalSysId = group.ExternalSysId ?? string.Empty;
            var newGroup = new CarGroup(Guid.NewGuid(), externalId, externalSysId, group.Name, color, intercept, openBarrier);
            db.AddGroup(newGroup);
            // The response reuses the request object, so the client sees the generated id and the
            // stored modification time.
            group.Id                   = newGroup.Id;
            group.ExternalId           = newGroup.ExternalId;
            group.ExternalSysId        = newGroup.ExternalSysId;
            group.Color                = hex;
            group.Intercept            = intercept;
            group.OpenBarrier          = openBarrier;
            group.ModificationTimeUtc  = newGroup.ModificationTimeUtc;

            return group;
        }

        private static CarsGroupsPortion CreateCarsGroupsPortion(PagedResult<CarGroup> groupsPortion)
        {
            // Select is deferred, so each group is mapped when the response is enumerated; color
            // is not part of the short description.
            var shortDescription = groupsPortion.GetItems().Select(carGroup => new ShortGroupDescription
            {
                Id                  = carGroup.Id,
                ExternalId          = carGroup.ExternalId,
                ExternalSysId       = carGroup.ExternalSysId,
                Name                = carGroup.Name,
                Intercept           = carGroup.Intercept,
                OpenBarrier         = carGroup.OpenBarrier,
                ModificationTimeUtc = carGroup.ModificationTimeUtc
            });
            return new CarsGroupsPortion
            {
                Offset = groupsPortion.GetOffset(),
                Portion = groupsPortion.GetPortion(),
                TotalCount = groupsPortion.GetTotalCount(),
                Groups = shortDescription
            };
        }
    }
}
