/*
 * Handles one face, fixed by the id given at construction: reading it with its images, replacing
 * it and deleting it. Each operation resolves the repository through the base class, and update
 * and delete also require edit rights. Reads encode the stored patterns to Base64, optionally only
 * the first one. Updates decode the request images, resolve groups and pass a freshly built record
 * with the stored Id to the repository.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using FaceRecognition.Common;
using FaceRecognition.Server.Rest.JsonObjects;

namespace FaceStorage
{
    internal class FaceItemHandler : FaceHandlerBase
    {
        private readonly Guid _id;
        private readonly ArchiveQueries.ConfigurationStore _jsonParser;

        public FaceItemHandler(IFaceCatalog faceCatalog, ArchiveQueries.ConfigurationStore jsonParser, Guid faceId) : base(faceCatalog)
        {
            _id = faceId;
            _jsonParser = jsonParser;
        }

        public override object GetFace()
        {
            // A missing face gives not-found with the requested id in the message.
            var face = GetFaceStorage().GetRecord(_id);
            if (face == null)
                throw new RestNotFoundException(string.Format("The face with id \"{0}\" doesn't exist in base", _id));
            
            FacePatterns facePatterns;
            // Keeps only the first pattern. A face stored without any pattern gets an empty set.
            if (GetRequestFacade().IsParameterExist("onlymainsample") && GetRequestFacade().GetBoolParameter("onlymainsample"))
            {
                facePatterns = new FacePatterns();
                if (face.GetPatterns().Array.Count > 0)
                    facePatterns.Array.Add(face.GetPatterns().Array[0]);
            }
            else
                facePatterns = face.GetPatterns();

            // Groups go out as id-only references, projected lazily when the response is
            // enumerated.
            var facesDescription = new DetailedFaceDescription
            {
                Id = face.Id,
                FirstName = face.FirstName,
                SecondName = face.LastName,
                Patronymic = face.Patronymic,
                ExternalId = face.ExternalId,
                ExternaSyslId = face.ExternaSyslId,
                AdditionalInfo = face.AdditionalInfo,
                ModificationTimeUtc = face.ModificationTimeUtc,
                CreationTimeUtc = face.CreationTimeUtc,
                Groups = face.Groups.Select(g => new GroupReference() {Id = g.Id}),
                FaceImagesInBase64 = FacePatternConverter.EncodePatterns(facePatterns)
            };

            return facesDescription;
        }

        public override object UpdateFace(string body)
        {
            CheckAccessForEditDb();

            DetailedFaceDescription requestBody;
            try
            {
                requestBody = _jsonParser.Parse<DetailedFaceDescription>(body);
            }
            catch (Exception)
            {
                // Any parse failure, whatever its type, becomes one generic parsing error.
                throw new RestParsingException("error in the request body.");
            }
            
            var faceBase = GetFaceStorage();
            // The stored face is read only to confirm it exists and to keep its Id; every other
            // field comes from the request.
            var face = faceBase.GetRecord(_id);
            if (face == null)
                throw new RestNotFoundException(string.Format("Can't update face with id {0}", _id));

            var groupsDb = faceBase.GetAllGroups();
            // The rebuilt record carries only the images sent in this request as its patterns.
            var facePatterns = FacePatternConverter.DecodePatterns(requestBody.FaceImagesInBase64);

            var faceGroups = MergeGroups(groupsDb, requestBody.Groups);

            // Null text fields become empty strings, so an omitted field reaches the repository as
            // empty, not as the stored value.
            var updatedFace = new PatternedFaceRecord
            {
                Id = face.Id,
                ExternaSyslId = requestBody.ExternaSyslId ?? string.Empty,
                ExternalId = requestBody.ExternalId ?? string.Empty,
                FirstName = requestBody.FirstName ?? string.Empty,
                LastName = requestBody.SecondName ?? string.Empty,
                Patronymic = requestBody.Patronymic ?? string.Empty,
                AdditionalInfo = requestBody.AdditionalInfo ?? string.Empty
            };
            updatedFace.SetPatterns(facePatterns);
            updatedFace.Groups = faceGroups;

            // The same per-person limit as AddFace applies: a count equal to
            // MaxPhotosPerPersonCount passes.
            if (updatedFace.GetPatterns().Array.Count > FacePatterns.MaxPhotosPerPersonCount)
                throw new RestParsingException("the limit of photos for one person is exceeded.");

            // The request's Force flag is passed along with the rebuilt record.
            faceBase.SetRecordVisible(updatedFace, requestBody.Force);

            // The response is the parsed body overwritten with the rebuilt record's values; its
            // images stay as sent.
            requestBody.Id = updatedFace.Id;
            requestBody.ExternaSyslId = updatedFace.ExternaSyslId;
            requestBody.ExternalId = updatedFace.ExternalId;
            requestBody.FirstName = updatedFace.FirstName;
            requestBody.SecondName = updatedFace.LastName;
            requestBody.Patronymic = updatedFace.Patronymic;
            requestBody.AdditionalInfo = updatedFace.AdditionalInfo;
            requestBody.Groups = updatedFace.Groups.Select(faceGroup => new GroupReference() {Id = faceGroup.Id}).ToList();
            requestBody.ModificationTimeUtc = updatedFace.ModificationTimeUtc;
            requestBody.CreationTimeUtc = updatedFace.CreationTimeUtc;

            return requestBody;
        }

        public override void DeleteFace()
        {
            CheckAccessForEditDb();

            var faceBase = GetFaceStorage();
            // Checked first so that a missing face yields not-found before DeleteRecord is called.
            if (faceBase.GetRecord(_id) == null)
                throw new RestNotFoundException();
            faceBase.DeleteRecord(_id);
        }
    }
}
