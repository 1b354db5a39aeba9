/*
 * Supplies the single Google OAuth flow that the GSuite client signs in through, together with a
 * per-browser user id kept in the ASP.NET session. The flow is built once, on first use, from the
 * app settings. It asks for read-only Directory scopes plus Chrome OS device access. Tokens are
 * kept as files under App_Data/GSuiteTokens, keyed by that user id, so a token lasts between
 * requests of the same session.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web.Mvc;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Mvc;
using Google.Apis.Util.Store;

namespace ServiceCensusCore
{
    public static class AuthResources
    {
        /// <summary>
        /// The Google sign-in of the GSuite client: the flow and one user id per browser.
        /// </summary>
        public static FlowMetadata AppFlowMetadata { get; } = new GSuiteFlowMetadata();

        private class GSuiteFlowMetadata : FlowMetadata
        {
            /// <summary>
            /// Lazy waits to read the settings until Flow is first read, and every later read
            /// returns the same flow object.
            /// </summary>
            private static readonly Lazy<IAuthorizationCodeFlow> _flow = new Lazy<IAuthorizationCodeFlow>(CreateFlow);

            public override IAuthorizationCodeFlow Flow
            {
                get { return _flow.Value; }
            }

            /// <summary>
            /// Built from the GSuiteClient* settings; an empty Google*Url setting means Google's own.
            /// </summary>
            private static IAuthorizationCodeFlow CreateFlow()
            {
                var settings = ConfigurationManager.AppSettings;
                // An empty or missing URL setting falls back to Google's endpoint through
                // OrDefault, so only deployments that point elsewhere need the three Google*Url
                // keys. The true passed to FileDataStore makes it use the App_Data path as given
                // rather than a folder under the user profile.
                return new GoogleAuthorizationCodeFlow(new ServerUrlsInitializer(
                    OrDefault(settings["GoogleAuthorizationServerUrl"], GoogleAuthConsts.OidcAuthorizationUrl),
                    OrDefault(settings["GoogleTokenServerUrl"], GoogleAuthConsts.OidcTokenUrl),
                    OrDefault(settings["GoogleRevokeTokenUrl"], GoogleAuthConsts.RevokeTokenUrl))
                {
                    ClientSecrets = new ClientSecrets { ClientId = settings["GSuiteClientId"], ClientSecret = settings["GSuiteClientSecret"] },
                    Scopes = new[]
                    {
                        "openid", "email",
                        DirectoryService.Scope.AdminDirectoryUserReadonly,
                        DirectoryService.Scope.AdminDirectoryGroupReadonly,
                        DirectoryService.Scope.AdminDirectoryDomainReadonly,
                        DirectoryService.Scope.AdminDirectoryOrgunitReadonly,
                        DirectoryService.Scope.AdminDirectoryDeviceChromeos,
                        DirectoryService.Scope.AdminDirectoryDeviceMobileReadonly
                    },
                    DataStore = new FileDataStore(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "GSuiteTokens"), true)
                });
            }

            private class ServerUrlsInitializer : GoogleAuthorizationCodeFlow.Initializer
            {
                public ServerUrlsInitializer(string authorizationServerUrl, string tokenServerUrl, string revokeTokenUrl)
                    : base(authorizationServerUrl, tokenServerUrl, revokeTokenUrl)
                {
                }
            }

            private static string OrDefault(string setting, string google)
            {
                return string.IsNullOrEmpty(setting) ? google : setting;
            }

            /// <summary>
            /// On its first call in a browser session this makes a random id of 32 hex digits (Guid
            /// format "N") and gives the same id after that, so stored tokens belong to the
            /// session. A new session means a new id and a new Google sign-in.
            /// GSuiteClient.GetLogonInfo reads the same Session["user"] key.
            /// </summary>
            public override string GetUserId(Controller controller)
            {
                var user = controller.Session["user"];
                if (user == null)
                {
                    user = Guid.NewGuid().ToString("N");
                    controller.Session["user"] = user;
                }
                return user.ToString();
            }
        }
    }
}
