namespace ConfigStorage.Rest.Configure.Objects.System
{
    /// <summary>
    /// Тип пользователя
    /// </summary>
    internal enum RestUserType
    {
        /// <summary>
        /// Обычный пользователь
        /// </summary>
        Standart,
        /// <summary>
        /// Пользователь домена
        /// </summary>
        ActiveDirectory,
        /// <summary>
        /// Пользователь doman active
        /// </summary>
        Union
    }
}
