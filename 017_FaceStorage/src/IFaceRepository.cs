namespace FaceStorage
{
    /// <summary>
    /// Record and group access in one place; the save flags choose between persisting now and only
    /// changing in memory.
    /// </summary>
    internal interface IFaceRepository
    {
        System.Collections.Generic.IList<FaceRecognition.Common.FaceRecord>
            GetAllRecords();

        /// <param name="predicate">Условие поиска</param>
        System.Collections.Generic.IList<FaceRecognition.Common.FaceRecord>
            FindRecords(
                IRecordFilter<FaceRecognition.Common.FaceRecord>
                    predicate);

        /// <summary>
        /// Returns the record together with its patterns.
        /// </summary>
        PatternedFaceRecord GetRecord(System.Guid id);

        /// <summary>
        /// With save false the change is not persisted here.
        /// </summary>
        void SetRecordEnabled(PatternedFaceRecord record,
            bool save);

        void SetRecordVisible(PatternedFaceRecord record,
            bool save);

        void DeleteRecord(System.Guid id);

        /// <summary>Получает список всех групп</summary>
        System.Collections.Generic.IList<FaceRecognition.Common.FaceGroup>
            GetAllGroups();

        /// <summary>Получает список всех групп</summary>
        /// <param name="predicate">Условие поиска</param>
        System.Collections.Generic.IList<FaceRecognition.Common.FaceGroup>
            FindGroups(
                IRecordFilter<FaceRecognition.Common.FaceGroup>
                    predicate);

        /// <summary>Получает группу</summary>
        /// <param name="id">Идентификатор группы</param>
        /// <returns>Записанная группа</returns>
        FaceRecognition.Common.FaceGroup GetGroup(
            System.Guid id);

        /// <summary>Добавляет группу</summary>
        /// <param name="group">Группа</param>
        void AddGroup(FaceRecognition.Common.FaceGroup group);

        /// <summary>Обновляет группу</summary>
        /// <param name="group">Группа</param>
        void UpdateGroup(FaceRecognition.Common.FaceGroup group);

        /// <summary>Удаляет группу</summary>
        /// <param name="id">Идентификатор удаляемой группы</param>
        void DeleteGroup(System.Guid id);
    }
}
