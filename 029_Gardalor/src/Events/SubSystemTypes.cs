namespace Gardalor.Events
{
    public enum TextType
    {
        /// <summary>
        /// No explicit values: Common 0, Color 1, Bold 2. Reordering the members changes them.
        /// </summary>
        Common,
        Color,
        Bold
    }

    public enum SubSystemTypes
    {
        /// <summary>
        /// Региструю ивент только с эти идентификатором.
        /// в чужом коде нельзя добавлять или вычетать идентификаторы.
        /// </summary>
        Core = 0,
        Archiving = 1,
        /// <summary>
        /// Empty is 2. Adding or removing members changes this numbering.
        /// </summary>
        Empty = 2
    }
}
