using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Rest.Exceptions;
using Framework;
using PlateRecognition.Common;
using PlateRecognition.Server.Rest.JsonObjects;

namespace PlateDatabase
{
    /// <summary>
    /// Shared base for handlers that need the recognition database, edit-rights checks or colour
    /// conversion.
    /// </summary>
    internal abstract class ModuleRequestHandlerBase : IRestResource
    {
        private readonly ICarLookup _server;

        protected ModuleRequestHandlerBase(ICarLookup server) => _server = server;

        /// <summary>
        /// Takes the name of the first linked module and resolves it again together with the "dbid"
        /// query value, which is empty when absent. No linked module gives not-found. A resolved
        /// module that is not linked, or whose id is missing from the user's rights, gives
        /// forbidden.
        /// </summary>
        protected ICarDatabase GetRecognitionDatabase()
        {
            var autoModule = _server.GetAllCars().FirstOrDefault(autoModule => autoModule.IsLinked);
            var dbid = string.Empty;
            if (Context.HasQuery("dbid"))
                dbid = Context.GetQuery("dbid");
            if (autoModule is null)
                throw new RestNotFoundException("The license plate recognition module was not found");
            var module = _server.FindCar(autoModule.Name, dbid);
            if (!module.IsLinked)
                throw new RestForbiddenException($"The license plate recognition module is disabled");
            if (!GetClient().GetUserInfo().GetUserRightsIds().Contains(module.Id))
                throw new RestForbiddenException($"The user \"{GetClient().GetName()}\" doesn't has rights for access to license plate recognition module");
            return module.RecordStore;
        }

        /// <summary>
        /// Editing requires exchange access, independent of the per-module rights checked in
        /// GetRecognitionDatabase.
        /// </summary>
        protected void EnsureCanEditDatabase()
        {
            if (!GetClient().GetUserInfo().AccessToExchange())
                throw new RestForbiddenException($"The user \"{GetClient().GetName()}\" doesn't has rights for editing license plates database");
        }

        /// <summary>
        /// Проверка, существуют ли группы from the request в группах из базы данных
        /// </summary>
        /// <param name="storageGroups">Все группы в хранилище</param>
        /// <param name="newGroupsId">Id групп, полученных из запроса</param>
        /// <returns>empty list, if newGroupsId is null</returns>
        /// <exception cref="RestParsingException">If one or more of the specified groups does not exist</exception>
        protected static List<CarGroup> FilterGroupsByIds(
            IEnumerable<CarGroup> storageGroups, IEnumerable<GroupId>? newGroupsId)
        {
            if (newGroupsId is null)
                return new List<CarGroup>();
            // Materialized once because the ids are enumerated again for every storage group
            // below.
            var newGroupsList = newGroupsId.ToList();
            if (newGroupsList.Any(newGroupId => storageGroups.All(storageGroup => storageGroup.Id != newGroupId.Id)))
                throw new RestParsingException($"One or more of the specified groups does not exist");
            // The result follows storage order, and each group appears once even if the request
            // repeats its id.
            return storageGroups.Where(facesStorageGroup =>
                 newGroupsList.Any(newGroup => newGroup.Id == facesStorageGroup.Id)).ToList();
        }

        /// <summary>
        /// Преобразовывает строку, содержащую hex значение цвета, в int
        /// </summary>
        /// <param name="color">The argb color represented in hex format.</param>
        /// <exception cref="RestParsingException">The sting in <paramref name="color"/> not correspond to hex</exception>
        protected static int ParseColor(string color)
        {
            try
            {
                if (color.Length != 8)
                    throw new RestParsingException("field \"color\" must be 8 length");
                // The input is read as ARGB in base 16. Values with the top bit set come out
                // negative, e.g. "ffffffff" gives -1 and "7f000000" gives 2130706432.
                return Convert.ToInt32(color, 16);
            }
            catch (System.Exception)
            {
                throw new RestParsingException("failed on parse field \"color\"");
            }
        }

        /// <summary>
        /// Преобразует <paramref name="color"/> из int в строку hex
        /// </summary>
        /// <param name="color">The color.</param>
        protected static string FormatColor(int color)
        {
            // Inverse of ParseColor: -1 gives "ffffffff", and 255 gives "000000ff" (lowercase,
            // zero-padded to eight digits).
            return color.ToString("x8");
        }
    }
}
