using System.Configuration;

namespace FENLEVIA.UserClient.Properties;

internal sealed class Settings : ApplicationSettingsBase
{
    public static Settings Default { get; } = new Settings();

    [ApplicationScopedSetting(), DefaultSettingValue("127.0.0.1:8080")]
    public string Url { get { return (string)this["Url"]; } }
}
