/*
 * Serves REST requests for face groups. Listing reads an optional filter string, asks the
 * repository for matching groups, cuts the result into one page by offset and portion, and maps
 * each group to a short description. Creation checks edit rights, parses a JSON description,
 * rejects duplicates, fills defaults, stores a new group under a fresh Guid and echoes the stored
 * values back.
 */
namespace FaceStorage
{
    using System;
    using FaceRecognition.Common;
    using FaceRecognition.Server.Rest.JsonObjects;
    using Gardalor.Rest.Exceptions;
    using System.Linq;
    using System.Collections.Generic;

    internal class FaceGroupsController : FaceHandlerBase
    {
        private readonly ArchiveQueries.ConfigurationStore formatConverter;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="FaceGroupsController"/>.
        /// </summary>
        /// <param name="catalog">Каталог лиц.</param>
        /// <param name="converter">Конвертер форматов данных.</param>
        public FaceGroupsController(
        IFaceCatalog catalog, ArchiveQueries.ConfigurationStore converter)
            : base(catalog)
        {
            this.formatConverter = converter;
        }
        /// <summary>
        /// Возвращает список групп лиц в БД.
        /// </summary>
        /// <returns>Список групп лиц в БД.</returns>
        public override object GetGroups()
        {
            IFaceRepository repository = this.GetFaceStorage();
            string filterText = RequestParameterExtensions.GetFilter(base.GetRequestFacade());
            IRecordFilter<FaceGroup> parsedFilter;
            // An empty or missing filter falls back to an AndFilter with no members, which matches
            // every group.
            if (!string.IsNullOrEmpty(filterText))
            {
                parsedFilter = FilterRequestParser.ParseGroupFilter(filterText);
            }
            else
            {
                IRecordFilter<FaceGroup> emptyFilter = new AndFilter<FaceGroup>();
                parsedFilter = emptyFilter;
            }

            IRecordFilter<FaceGroup> groupFilter = parsedFilter;
            System.Collections.Generic.IList<FaceGroup> list = repository.FindGroups(groupFilter);
            int offset = RequestParameterExtensions.GetOffset(base.GetRequestFacade());
            int count = RequestParameterExtensions.GetPortion(base.GetRequestFacade());
            Paginator<FaceGroup> paginator = new Paginator<FaceGroup>(list);
            // Paging happens in memory over the whole filtered list, so total_count in the
            // response counts the matches, not all stored groups.
            return ToPortion(paginator.GetPage(offset, count));
        }

        /// <summary>
        /// Создает запись о группе лиц в БД.
        /// </summary>
        /// <param name="jsonGroup">Строка с описанием записи о группе лиц в формате JSON.</param>
        /// <returns>Запись о группе лиц, сохраненная в БД.</returns>
        public override object CreateGroup(string jsonGroup)
        {
            GroupCreateState state = new GroupCreateState();
            // Access is checked before the body is parsed, so a caller without edit rights is
            // refused even when the JSON is malformed.
            this.CheckAccessForEditDb();
            try
            {
                state.group = this.formatConverter.Deserialize<DetailedGroupDescription>(jsonGroup);
            }
            catch (Exception)
            {
                // Every deserialization error becomes a parsing error with a fixed message, and
                // the original exception is dropped.
                throw new RestParsingException("error in the request body.");
            }

            IFaceRepository repository = this.GetFaceStorage();
            IList<FaceGroup> list = repository.GetAllGroups();
            // The duplicate checks run before the required-name check below, and names are
            // compared exactly and case-sensitively.
            if (list.Any(new Func<FaceGroup, bool>(state.HasSameName)))
            {
                throw new RestParsingException("similar name records cannot be added to the group database.");
            }

            if (list.Any(new Func<FaceGroup, bool>(state.HasSameExternalId)))
            {
                throw new RestParsingException("record with same externalid=" + state.group.ExternalId + " cannot be added to the group database.");
            }

            if (string.IsNullOrEmpty(state.group.Name))
            {
                throw new RestParsingException("group name required in request.");
            }

            // A missing colour defaults to the hex string ffffffff, which is parsed for storage
            // and returned to the caller as given.
            string text = state.group.Color ?? "ffffffff";
            int color = FaceHandlerBase.ParseColor(text);
            bool intercept = state.group.Intercept ?? false;
            string externalSysId = state.group.ExternalSysId ?? string.Empty;
            string externalId = state.group.ExternalId ?? string.Empty;
            FaceGroup faceGroup = new FaceGroup(Guid.NewGuid(), externalId, state.group.Name, color, intercept, externalSysId);
            repository.AddGroup(faceGroup);
            // The server-assigned id, the defaulted values and the modification time are copied
            // back into the request object, which becomes the response.
            state.group.Id = faceGroup.Id;
            state.group.ExternalId = faceGroup.ExternalId;
            state.group.Color = text;
            state.group.Intercept = new bool?(intercept);
            state.group.ModificationTimeUtc = faceGroup.ModificationTimeUtc;
            state.group.ExternalSysId = faceGroup.ExternalSysId;
            return state.group;
        }
        /// <summary>
        /// Конвертирует данные для ответа.
        /// </summary>
        /// <param name="page">Список групп лиц.</param>
        /// <returns>Конвертированные данные.</returns>
        private static FacesGroupsPortion ToPortion(PagedResult<FaceGroup> page)
        {
            // The query is deferred, so the short descriptions are built only when the result is
            // enumerated, for example during serialization. Colour is not part of them.
            IEnumerable<ShortGroupDescription> enumerable = from g in page.GetItems()
                select new ShortGroupDescription
                {
                    Id = g.Id,
                    ExternalId = g.ExternalId,
                    Name = g.Name,
                    Intercept = new bool?(g.Intercept),
                    ModificationTimeUtc = g.ModificationTimeUtc,
                    ExternalSysId = g.ExternalSysId
                };
            return new FacesGroupsPortion
            {
                Offset = page.GetOffset(),
                Portion = page.GetPortion(),
                TotalCount = page.GetTotalCount(),
                Groups = enumerable
            };
        }

        private sealed class GroupCreateState
        {
            public DetailedGroupDescription group;
            public bool HasSameName(FaceGroup gr)
            {
                return gr.Name == this.group.Name;
            }

            public bool HasSameExternalId(FaceGroup gr)
            {
                // Stored groups with an empty external id never clash. Otherwise both ids must
                // match, with null system ids treated as empty. Example: stored (A, null) and
                // request (A, "") clash, while (A, S1) and (A, S2) do not.
                return !string.IsNullOrEmpty(gr.ExternalId) && gr.ExternalId == this.group.ExternalId && (gr.ExternalSysId ?? string.Empty) == (this.group.ExternalSysId ?? string.Empty);
            }
        }
    }
}
