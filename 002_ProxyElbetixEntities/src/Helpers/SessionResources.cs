using ProxyElbetix.Entities;
using System.Web.Configuration;

namespace ProxyElbetix.Entities.Helpers
{
    /// <summary>
    /// Shared across every request in the process; Token is static, so all users share one value.
    /// </summary>
    public static class SessionResources
    {
        const string SETTING_WS_BACKEND_USER = "WSBackendUser";
        const string SETTING_WS_BACKEND_PASSWORD = "WSBackendPassword";

        public static string Token { get; set; }

        /// <summary>
        /// Builds a new credentials object on every read, holding the service user and password
        /// of the WSBackendUser and WSBackendPassword app settings.
        /// </summary>
        public static TokenCredentials Credentials
        {
            get
            {
                var credentials = new TokenCredentials();

                credentials.user = WebConfigurationManager.AppSettings[SETTING_WS_BACKEND_USER];
                credentials.password = WebConfigurationManager.AppSettings[SETTING_WS_BACKEND_PASSWORD];

                return credentials;
            }
        }

    }
}
