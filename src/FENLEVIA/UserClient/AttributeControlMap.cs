using System.Configuration;

namespace FENLEVIA.UserClient
{ 
    public class AttributeControlMap: ApplicationSettingsBase
    {
        [UserScopedSetting()]
        public string UserName { get; set; }
        [UserScopedSetting()]
        public string Password { get; set; }
    }
}
