/*
 * Keeps a user name and password as user-scoped settings, read and written through the
 * ApplicationSettingsBase indexer under keys equal to the property names.
 */
using System.Configuration;

namespace FENLEVIA.UserClient
{ 
    public class AttributeControlMap: ApplicationSettingsBase
    {
        [UserScopedSetting()]
        public string UserName { get { return (string)this["UserName"]; } set { this["UserName"] = value; } }
        [UserScopedSetting()]
        public string Password { get { return (string)this["Password"]; } set { this["Password"] = value; } }
    }
}
