/*
 * Two-member enum naming which side of a settings version split applies.
 */
namespace InteractiveSearch.Common
{
        public enum InteractiveSearchSettingsVersion
        {
            Version3Dot4OrLess,
            Version3Dot5OrGreater
        }
}
