/*
 * Serves one car group, identified by a Guid fixed at construction: reading it, replacing its
 * editable fields, or removing it. Each verb fetches the group through the base class's
 * recognition database and answers an unknown id with a not-found error. Put and Delete call
 * EnsureCanEditDatabase before anything else. Put parses the JSON body, checks the name, applies
 * defaults for absent fields, writes the group back and returns the request object refilled with
 * the stored values.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using Framework;
using PlateRecognition.Common;
using PlateRecognition.Server.Rest.JsonObjects;

namespace PlateDatabase
{
    internal class CarGroupResource : ModuleRequestHandlerBase
    {
        public CarGroupResource(
            ICarLookup plateRecognitionProxy,
            IJsonSerializer jsonSerializer,
            Guid carGroupId) :
            base(plateRecognitionProxy)
        {
            _jsonSerializer = jsonSerializer;
            _carGroupId = carGroupId;
        }

        public override object Get()
        {
            // The lookup is repeated on every call rather than cached, so Get reflects the
            // database at request time.
            var carGroup = GetRecognitionDatabase().GetGroup(_carGroupId);
            if (carGroup == null)
            {
                throw new RestNotFoundException($"The car group with id \"{_carGroupId}\" doesn't exist in database");
            }

            return new DetailedGroupDescription()
            {
                Id = carGroup.Id,
                ExternalId = carGroup.ExternalId,
                ExternalSysId = carGroup.ExternalSysId,
                Name = carGroup.Name,
                Color = ModuleRequestHandlerBase.FormatColor(carGroup.Color),
                Intercept = carGroup.Intercept,
                OpenBarrier = carGroup.OpenBarrier,
                ModificationTimeUtc = carGroup.ModificationTimeUtc
            };
        }

        public override object Put(string requestContent)
        {
            DetailedGroupDescription groupDescription;
            // Permission is checked first, before the body is even parsed.
            EnsureCanEditDatabase();
            try
            {
                groupDescription = _jsonSerializer.ParseContent<DetailedGroupDescription>(requestContent);
            }
            catch (Exception)
            {
                throw new RestParsingException("error in the request body.");
            }

            var carsDatabase = GetRecognitionDatabase();
            // All groups are loaded so the requested name can be compared against every other
            // group in memory.
            var groups = carsDatabase.GetAllGroups();
            var updatedGroup = carsDatabase.GetGroup(_carGroupId);
            if (updatedGroup == null)
            {
                throw new RestNotFoundException($"The car group with id \"{_carGroupId}\" doesn't exist in database");
            }
            // The group's own Id is excluded, so resubmitting a group with its current name
            // passes. Renaming group A to the name held by group B fails.
            var nameIsUsed = groups.Any(gr => gr.Name == groupDescription.Name && gr.Id != updatedGroup.Id);
            if (nameIsUsed)
            {
                throw new RestParsingException("similar name records cannot be added to the group database.");
            }

            if (string.IsNullOrEmpty(groupDescription.Name))
            {
                throw new RestParsingException("group name required in request.");
            }

            // Absent optional fields get defaults: color falls back to the literal "ffffffff"
            // before ParseColor, and both flags fall back to false.
            var color = groupDescription.Color ?? "ffffffff";
            var colorValue = ModuleRequestHandlerBase.ParseColor(color);
            var intercept = groupDescription.Intercept ?? false;
            var openBarrier = groupDescription.OpenBarrier ?? false;

            // The fetched object is modified in place and then handed to UpdateGroup. Null
            // external ids are stored as empty strings.
            updatedGroup.ExternalId = groupDescription.ExternalId ?? string.Empty;
            updatedGroup.ExternalSysId = groupDescription.ExternalSysId ?? string.Empty;
            updatedGroup.Name = groupDescription.Name;
            updatedGroup.Intercept = intercept;
            updatedGroup.Color = colorValue;
            updatedGroup.OpenBarrier = openBarrier;
            carsDatabase.UpdateGroup(updatedGroup);

            // The response is the parsed request refilled with stored values. Color echoes the
            // text as received or defaulted, not a reformatted stored value. ModificationTimeUtc
            // is read only after UpdateGroup has run.
            groupDescription.Id = updatedGroup.Id;
            groupDescription.ExternalId = updatedGroup.ExternalId;
            groupDescription.ExternalSysId = updatedGroup.ExternalSysId;
            groupDescription.Color = color;
            groupDescription.Intercept = intercept;
            groupDescription.OpenBarrier = openBarrier;
            groupDescription.ModificationTimeUtc = updatedGroup.ModificationTimeUtc;
            return groupDescription;
        }

        public override void Delete()
        {
            EnsureCanEditDatabase();
            var carsDatabase = GetRecognitionDatabase();
            // Existence is checked first so an unknown id yields not-found instead of reaching
            // RemoveGroup.
            var group = carsDatabase.GetGroup(_carGroupId);
            if (group == null)
            {
                throw new RestNotFoundException($"The car group with id \"{_carGroupId}\" doesn't exist in database");
            }
            carsDatabase.RemoveGroup(_carGroupId);
        }
        private readonly IJsonSerializer _jsonSerializer;
        private readonly Guid _carGroupId;
    }
}
