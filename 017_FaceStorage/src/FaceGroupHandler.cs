/*
 * Handles one face group, fixed by the id given at construction: reading it, replacing its
 * editable fields and deleting it. Each operation resolves the repository and checks module access
 * through the base class. Update and delete also require edit rights. Colors are stored as
 * integers and exchanged as eight-digit hex strings through ParseColor and FormatColor.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using FaceRecognition.Common;
using FaceRecognition.Server.Rest.JsonObjects;

namespace FaceStorage
{
    internal class FaceGroupHandler : FaceHandlerBase
    {
        private readonly Guid _id;
        private readonly ArchiveQueries.ConfigurationStore _jsonParser;

        public FaceGroupHandler(IFaceCatalog faceCatalog, ArchiveQueries.ConfigurationStore jsonParser, Guid groupId) 
            : base(faceCatalog)
        {
            _id = groupId;
            _jsonParser = jsonParser;
        }

        public override object GetGroup()
        {
            var group = GetFaceStorage().GetGroup(_id);
            if (group == null)
                throw new RestNotFoundException(string.Format("The faces group with id \"{0}\" doesn't exist in database", _id));

            var recordGroupDescription = new DetailedGroupDescription
            {
                Id = group.Id,
                ExternalId =  group.ExternalId,
                Name = group.Name,
                Color = FormatColor(group.Color),
                Intercept = group.Intercept,
                ModificationTimeUtc = group.ModificationTimeUtc,
                ExternalSysId = group.ExternalSysId
            };

            return recordGroupDescription;
        }

        public override object UpdateGroup(string body)
        {
            CheckAccessForEditDb();

            DetailedGroupDescription requestBody;

            try
            {
                requestBody = _jsonParser.Parse<DetailedGroupDescription>(body);
            }
            catch (Exception)
            {
                throw new RestParsingException("error in the request body.");
            }
            
            var faceBase = GetFaceStorage();
            var groupsDb = faceBase.GetAllGroups();

            var group = faceBase.GetGroup(_id);
            if (group == null)
                throw new RestNotFoundException();

            // Only a different group with the same name blocks the update, so saving a group under
            // its current name passes.
            if (groupsDb.Any(gr => gr.Name == requestBody.Name && gr.Id != group.Id))
                throw new RestParsingException("similar name records cannot be added to the group database.");

            if (string.IsNullOrEmpty(requestBody.Name))
                throw new RestParsingException("group name required in request.");

            // A missing color defaults to "ffffffff", which ParseColor turns into -1 and
            // FormatColor later renders back as "ffffffff".
            var newColor = requestBody.Color ?? "ffffffff";
            var hexColor = ParseColor(newColor);

            // A null Intercept is stored as the default value of its type.
            var intercept = requestBody.Intercept.GetValueOrDefault();

            group.ExternalId = requestBody.ExternalId ?? string.Empty;
            group.Name = requestBody.Name;
            group.Intercept = intercept;
            group.Color = hexColor;
            group.ExternalSysId = requestBody.ExternalSysId ?? string.Empty;

            faceBase.UpdateGroup(group);

            requestBody.Id = group.Id;
            requestBody.ExternalId = group.ExternalId;
            // Echoes the color string as sent, so "FFFFFFFF" comes back uppercase here, while
            // GetGroup later returns "ffffffff".
            requestBody.Color = newColor;
            requestBody.Intercept = intercept;
            requestBody.ModificationTimeUtc = group.ModificationTimeUtc;
            requestBody.ExternalSysId = group.ExternalSysId;

            return requestBody;
        }

        public override void DeleteGroup()
        {
            CheckAccessForEditDb();

            var faceBase = GetFaceStorage();
            // Checked first so that a missing group yields not-found before DeleteGroup is called.
            if (faceBase.GetGroup(_id) == null)
                throw new RestNotFoundException();
            faceBase.DeleteGroup(_id);
        }
    }
}
