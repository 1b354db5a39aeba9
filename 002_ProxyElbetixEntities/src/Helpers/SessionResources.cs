using ProxyElbetix.Entities;

namespace ProxyElbetix.Entities.Helpers
{
    /// <summary>
    /// Shared across every request in the process; Token is static, so all users share one value.
    /// </summary>
    public static class SessionResources
    {
        public static string Token { get; set; }

        /// <summary>
        /// Builds a new credentials object on every read, holding the fixed service user and
        /// password.
        /// </summary>
        public static TokenCredentials Credentials
        {
            get
            {
                var credentials = new TokenCredentials();

                credentials.user = "<SERVICE_USER>";
                credentials.password = "<SERVICE_PASSWORD>";

                return credentials;
            }
        }

    }
}
