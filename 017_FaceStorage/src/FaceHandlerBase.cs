/*
 * Base for the face handlers: it resolves the face repository named by the request, enforces
 * access rules and holds conversions shared by several handlers. Subclasses call GetFaceStorage on
 * each request, which re-runs the module and user checks every time. Before any change they call
 * CheckAccessForEditDb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Rest.Exceptions;
using FaceRecognition.Common;

namespace FaceStorage
{
    internal abstract class FaceHandlerBase : ArchiveQueries.IRestResource
    {
        private readonly IFaceCatalog _faceCatalog;

        protected FaceHandlerBase(IFaceCatalog faceCatalog)
        {
            _faceCatalog = faceCatalog;
        }

        /// <exception cref="RestForbiddenException"></exception>
        protected IFaceRepository GetFaceStorage()
        {
            // The "module" parameter names the catalog entry; "dbid" is optional and stays an
            // empty string when absent.
            var facesDatabaseName = GetRequestFacade().FindParameterValue("module");
            string dbId = string.Empty;
            
            if (GetRequestFacade().IsParameterExist("dbid"))
            {
                dbId = GetRequestFacade().FindParameterValue("dbid");
            }

            var facesDbSettings = _faceCatalog.LookupEntry(facesDatabaseName, dbId);
            if (!facesDbSettings.GetIsEnabled())
                throw new RestForbiddenException("The faces module \"" + facesDatabaseName + " is disabled");

            // The entry's Id must be among the user's allowed database ids; being enabled alone is
            // not enough.
            if (!GetCurrentUser().GetFacesModuleAccess().GetFacesDatabasesIds().Contains(facesDbSettings.Id))
                throw new RestForbiddenException("The user \"" + GetCurrentUser().GetName() + "\" doesn't has rights for access to module \"" + facesDatabaseName + "\"");

            return facesDbSettings.GetSchedule();
        }

        /// <exception cref="RestForbiddenException"></exception>
        protected void CheckAccessForEditDb()
        {
            if (!GetCurrentUser().GetFacesModuleAccess().GetCanAddAndEditFacesInDatabases())
                throw new RestForbiddenException("The user \"" + GetCurrentUser().GetName() + "\" doesn't has rights for editing faces database");
        }


        /// <exception cref="RestParsingException">
        /// One of face groups ids doesn't exist in database.
        /// </exception>
        protected static List<FaceGroup> MergeGroups(IList<FaceGroup> existingGroups, IEnumerable<GroupReference> newGroups)
        {
            // A null list yields no groups, while a single unknown id rejects the whole request.
            if (newGroups == null)
                return new List<FaceGroup>();

            var groups = newGroups.ToList();
            if (groups.Where(newGroupId => existingGroups.All(storageGroup => storageGroup.Id != newGroupId.Id)).
                Any())
                throw new RestParsingException("One or more of the specified groups does not exist");

            // Returns stored groups in stored order, each once: with stored A, B, C and requested
            // C, A, A the result is A, C.
            return existingGroups.Where(facesStorageGroup => groups.Any(newGroup => newGroup.Id == facesStorageGroup.Id)).ToList();
        }


        /// <exception cref="RestParsingException"></exception>
        protected static int ParseColor(string hexColor)
        {
            try
            {
                if (hexColor.Length != 8)
                    throw new RestParsingException("field \"color\" must be 8 length");

                // Base 16 parsing treats eight digits as two's complement, so "ffffffff" gives -1;
                // a null or non-hex string also ends as a parsing error.
                return Convert.ToInt32(hexColor, 16);
            }
            catch (Exception)
            {
                throw new RestParsingException("failed on parse field \"color\"");
            }
        }

        protected static string FormatColor(int color)
        {
            // Masking with the unsigned constant widens to long and drops the sign, so -1 prints
            // as "ffffffff".
            return $"{(color & 0xFFFFFFFF):x8}";
        }
    }
}
