using Gardalor.Common;

namespace Gardalor.Archiving
{
    /// <summary>
    /// Типы отношений группы условий поиска.
    /// </summary>
    public enum ComparisonType
    {        
        /// <summary>
        /// Логическое "И".
        /// </summary>
        And = 0,
        /// <summary>
        /// Логическое "Или".
        /// </summary>
        Or = 1
    }
}
