/*
 * Declares two enums of key kinds, where each LicFileType member except Undefinite carries a
 * Description attribute string.
 */
using System.ComponentModel;

namespace ServerCoreGuardant.Protection
{
    enum LicFileType
    {
        [Description("OEI3QkFFMEItMThBQi00RDVDLUE3NjctOTE4NkY3NTg2M0Ez")]
        Guardant,

        [Description("NTc0NjUyQTgtRUE4RS00OUM4LUIzNUMtMEYyMDEzREQyQzMx")]
        HaspSmall,

        [Description("NkVBQ0YyMTgtODVGQy00QjYwLUJEQ0UtMjEyNzA1QzM3ODIx")]
        HaspBig,

        /// <summary>
        /// Undefinite has no Description attribute, unlike the other LicFileType members.
        /// </summary>
        Undefinite
    }

    enum ProtectionKeyTypes
    {
        Guardant,
        Hasp,
        Undefinite
    }
}
