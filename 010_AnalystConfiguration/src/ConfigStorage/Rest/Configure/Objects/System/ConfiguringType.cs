namespace ConfigStorage.Rest.Configure.Objects.System
{
    /// <summary>
    /// Тип объекта разграничения конфигурирования
    /// </summary>
    internal enum ConfiguringType
    {
        /// <summary>
        /// Старший администратор
        /// </summary>
        SeniorAdmin,
        /// <summary>
        /// Младший администратор
        /// </summary>
        JuniorAdmin,
        /// <summary>
        /// Оператор
        /// </summary>
        Operator
    }
}
