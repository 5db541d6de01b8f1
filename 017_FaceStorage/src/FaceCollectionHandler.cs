/*
 * Serves the face collection endpoint: listing faces with a filter and paging, and adding a new
 * face. GetFaces parses the request filter, queries the repository resolved by the base class,
 * cuts the matches into one page and maps them to short JSON descriptions. AddFace checks edit
 * rights and parses the body. Then, under a lock shared by all instances, it validates the body,
 * rejects a duplicate external identity, builds a patterned record with merged groups and decoded
 * images, and stores it. It returns the parsed description, overwritten with the stored record's
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Rest.Exceptions;
using FaceRecognition.Common;
using FaceRecognition.Server.Rest.JsonObjects;

namespace FaceStorage
{
    internal class FaceCollectionHandler : FaceHandlerBase
    {
        /// <summary>
        /// Static, so every handler instance shares this one lock, and only one AddFace at a time
        /// runs its check-then-store section.
        /// </summary>
        private static readonly object AddLock = new object();
        private readonly ArchiveQueries.ConfigurationStore _jsonParser;

        public FaceCollectionHandler(IFaceCatalog faceCatalog, ArchiveQueries.ConfigurationStore jsonParser) : base(faceCatalog)
        {
            _jsonParser = jsonParser;
        }

        public override object GetFaces()
        {
            var faceBase = GetFaceStorage();

            var whereString = RequestParameterExtensions.GetFilter(GetRequestFacade());
            IRecordFilter<FaceRecord> whereSegment;
            // With no filter parameter, or an empty one, an AndFilter with no conditions is passed
            // instead of parsing a string.
            if (!string.IsNullOrEmpty(whereString))
                whereSegment = FilterRequestParser.ParseFaceFilter(whereString);
            else
                whereSegment = new AndFilter<FaceRecord>();
            var facesOnPortion = faceBase.FindRecords(whereSegment);

            var portionNumber = RequestParameterExtensions.GetOffset(GetRequestFacade());
            var portionSize = RequestParameterExtensions.GetPortion(GetRequestFacade());
            // Offset and portion come from request parameters; the page keeps the total match
            // count for the response.
            var slicedFaces = new Paginator<FaceRecord>(facesOnPortion).GetPage(portionNumber, portionSize);

            var result = ConvertPortionToJsonObject(slicedFaces);
            return result;
        }

        public override object AddFace(string body)
        {
            CheckAccessForEditDb();

            DetailedFaceDescription facesDescription;
            try
            {
                facesDescription = _jsonParser.Parse<DetailedFaceDescription>(body);
            }
            catch (Exception)
            {
                // Any parse failure, whatever its type, becomes one generic parsing error, and the
                // original exception is dropped.
                throw new RestParsingException("error in the request body.");
            }

            // Waits at most five seconds for another add to finish; on timeout the request fails
            // with a busy message rather than blocking.
            var timeout = TimeSpan.FromSeconds(5);
            if (!System.Threading.Monitor.TryEnter(AddLock, timeout))
            {
                throw new RestParsingException("Busy adding other faces. Wait for some time and try later.");
            }

            // The try begins only after TryEnter succeeded, so the finally never calls
            // Monitor.Exit on a lock this thread does not hold.
            try
            {
                var faceImagesInBase64 = facesDescription.FaceImagesInBase64.ToList();
                if (faceImagesInBase64.Any() == false)
                    throw new RestParsingException("photo required in request body.");
                // An external system id without an ExternalId is rejected, because Exists keys the
                // duplicate check on ExternalId.
                if (string.IsNullOrEmpty(facesDescription.ExternalId) && !string.IsNullOrEmpty(facesDescription.ExternaSyslId))
                    throw new RestParsingException("Can't add person from external system without ExternalId.");

                var faceBase = GetFaceStorage();
                // Runs inside the lock, so no other add can store the same ExternalId between this
                // check and the store below.
                if (Exists(facesDescription, faceBase))
                    throw new RestParsingException("Person " + facesDescription.SecondName + "  " + facesDescription.ExternalId + " already exists.");
                var groupsInBase = faceBase.GetAllGroups();
                var face = ConvertJsonObjectToFaceRecord(facesDescription, groupsInBase, faceImagesInBase64);

                // The limit is checked on the decoded patterns; a count equal to
                // MaxPhotosPerPersonCount is still accepted.
                if (face.GetPatterns().Array.Count > FacePatterns.MaxPhotosPerPersonCount)
                    throw new RestParsingException("the limit of photos for one person is exceeded.");

                faceBase.SetRecordEnabled(face, facesDescription.Force);

                // Null input fields come back as the empty strings set during conversion.
                SetJsonFaceDescriptionValuesFromFace(facesDescription, face);
            }
            finally
            {
                System.Threading.Monitor.Exit(AddLock);
            }
            return facesDescription;
        }

        /// <summary>
        /// Maps LastName to SecondName and reduces each group to an id-only reference.
        /// </summary>
        private static void SetJsonFaceDescriptionValuesFromFace(DetailedFaceDescription facesDescription, PatternedFaceRecord face)
        {
            facesDescription.Id = face.Id;
            facesDescription.ExternaSyslId = face.ExternaSyslId;
            facesDescription.ExternalId = face.ExternalId;
            facesDescription.FirstName = face.FirstName;
            facesDescription.SecondName = face.LastName;
            facesDescription.Patronymic = face.Patronymic;
            facesDescription.AdditionalInfo = face.AdditionalInfo;
            facesDescription.Groups = face.Groups.Select(faceGroup => new GroupReference() {Id = faceGroup.Id}).ToList();
            facesDescription.ModificationTimeUtc = face.ModificationTimeUtc;
            facesDescription.CreationTimeUtc = face.CreationTimeUtc;
        }

        /// <summary>
        /// Null text fields become empty strings, groups resolve through MergeGroups, which throws
        /// on an unknown id, and the Base64 images are decoded into patterns.
        /// </summary>
        private static PatternedFaceRecord ConvertJsonObjectToFaceRecord(DetailedFaceDescription faceDescription, IList<FaceGroup> groupsInDatabase, List<string> faceImagesInBase64)
        {
            var face = new PatternedFaceRecord
            {
                ExternaSyslId = faceDescription.ExternaSyslId ?? string.Empty,
                ExternalId = faceDescription.ExternalId ?? string.Empty,
                FirstName = faceDescription.FirstName ?? string.Empty,
                LastName = faceDescription.SecondName ?? string.Empty,
                Patronymic = faceDescription.Patronymic ?? string.Empty,
                AdditionalInfo = faceDescription.AdditionalInfo ?? string.Empty,
                Groups = MergeGroups(groupsInDatabase, faceDescription.Groups)
            };
            face.SetPatterns(FacePatternConverter.DecodePatterns(faceImagesInBase64));
            return face;
        }

        /// <summary>
        /// A face exists only if a record matches both ExternalId and external system id, with a
        /// null system id compared as empty; an empty ExternalId never counts. Example: ExternalId
        /// "42" with no system id matches a stored "42" with an empty system id, but not "42" under
        /// another system.
        /// </summary>
        private static bool Exists(DetailedFaceDescription newFaceDescription, IFaceRepository faceBase)
        {
            if (string.IsNullOrEmpty(newFaceDescription.ExternalId))
                return false;

            var facesWhereSegments = new AndFilter<FaceRecord>();
            var externalIdWhere = new FaceRecordExternalIdFilter(newFaceDescription.ExternalId);
            facesWhereSegments.Add(externalIdWhere);
            var externalSysIdWhere = new FaceRecordExternalSysIdFilter(newFaceDescription.ExternaSyslId ?? string.Empty);
            facesWhereSegments.Add(externalSysIdWhere);

            return faceBase.FindRecords(facesWhereSegments).Any();
        }

        /// <summary>
        /// The Select is lazy, so faces are mapped only when Faces is enumerated, as during
        /// serialization; groups and images are left out.
        /// </summary>
        private static FacesPortion ConvertPortionToJsonObject(PagedResult<FaceRecord> faces)
        {
            var jsonFaces = faces.GetItems().Select(f => new ShortFaceDescription()
            {
                Id = f.Id,

                ExternaSyslId = f.ExternaSyslId,
                ExternalId = f.ExternalId,
                FirstName = f.FirstName,
                Patronymic = f.Patronymic,
                SecondName = f.LastName,

                AdditionalInfo = f.AdditionalInfo,
                ModificationTimeUtc = f.ModificationTimeUtc,
                CreationTimeUtc = f.CreationTimeUtc
            });
            var result = new FacesPortion()
            {
                Offset = faces.GetOffset(),
                Portion = faces.GetPortion(),
                TotalCount = faces.GetTotalCount(),
                Faces = jsonFaces
            };
            return result;
        }
    }
}
