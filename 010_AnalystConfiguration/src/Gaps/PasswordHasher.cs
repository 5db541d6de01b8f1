using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class PasswordHasher
    {
        // <gen>
        public static bool HashString(object password) { throw new NotImplementedException(); }
        public static string GetApplyPasswordHash(object trim) { throw new NotImplementedException(); }
        // </gen>
    }
}
