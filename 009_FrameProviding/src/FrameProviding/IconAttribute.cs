/*
 * Attribute, allowed only on fields, that names an icon; ExternalSystemObjectTypes members use it.
 */
using System;

namespace FrameProviding
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IconAttribute : Attribute
    {
        private string _iconName;


        public string IconName
        {
            get
            {
                return _iconName;
            }
            set
            {
                _iconName = value;
            }
        }
    }
}
