namespace ConfigStorage.Rest.Configure.Objects.Channels.PeopleCounting
{
    /// <summary>
    /// Explicit numbers keep each method's value fixed if members are reordered.
    /// </summary>
    internal enum RestPeopleCounterCountingMethod
    {
        /// <summary>
        /// Count only single person or face
        /// </summary>
        SinglePeople = 0,
        /// <summary>
        /// Count any number people or face
        /// </summary>
        MultiplePeople = 1
    }
}
