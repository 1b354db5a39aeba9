using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Mvc;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Auth.OAuth2.Web;
using Google.Apis.Logging;
using Google;

using MqUtilsNET;
using Google.Apis.Auth.OAuth2.Mvc.Filters;

namespace ServiceCensusCore.Controllers
{
    /// <summary>
    /// The action filter runs before each action here; this controller completes the OAuth 2.0
    /// redirect for the flow held in AuthResources.AppFlowMetadata.
    /// </summary>
    [AuthorizationCodeActionFilter]
    public class AuthCallbackController : Controller
    {
        /// <summary>
        /// Gets the authorization code flow.
        /// </summary>
        protected IAuthorizationCodeFlow Flow
        {
            get { return FlowData.Flow; }
        }

        /// <summary>
        /// Gets the user's ID.
        /// </summary>
        protected string UserId
        {
            // Read on every access; IndexAsync reads it twice, for the token exchange and for the
            // state lookup, and both must give the same ID for the stored state to be found.
            get { return FlowData.GetUserId(this); }
        }

        /// <summary>
        /// Gets the flow metadata.
        /// </summary>
        protected FlowMetadata FlowData
        {
            // Flow and UserId both resolve through this property, so changing the metadata source
            // changes both together.
            get { return AuthResources.AppFlowMetadata; }
        }

        /// <summary>Gets the logger.</summary>
        protected static readonly ILogger Logger = ApplicationContext.Logger.ForType<AuthCallbackController>();

        /// <summary>
        /// Called when the access token could not be updated.
        /// </summary>
        /// <param name="errorResponse">Error response, null when not provided.</param>
        protected ActionResult OnTokenError(TokenErrorResponse errorResponse)
        {
            // A null errorResponse throws on the next line, and the catch logs it and returns null
            // instead of a result.
            try
            {
                // Null parts concatenate as empty, e.g. Error "access_denied" with no description
                // or URI gives "access_denied, ,".
                var error = errorResponse.Error + ", " + errorResponse.ErrorDescription + "," + errorResponse.ErrorUri;
                // Log the error for further debugging
                MqEventLog.LogError(error);


                return Content("Error: " + error, "text/plain");
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                return null;
            }

        }

        /// <summary>
        /// Action which processes the OAuth2.0 authorization response from Google's authorization server.
        /// <para>
        /// For a web application or a native application using Web servers, the redirect URI is the location on 
        /// your web server where users' browsers are directed after they have granted or denied access to your 
        /// application. ( see: https://developers.google.com/accounts/docs/OAuth2WebServer#handlingtheresponse )
        /// </para>
        /// <para>
        /// For an installed application using out-of-band-interface, Google's authorization server returns an 
        /// authorization code. The installed application can exchange this authorization code for an access 
        /// token and optionally a refresh token. ( see: https://developers.google.com/accounts/docs/OAuth2InstalledApp )
        /// </para>
        /// </summary>
        /// <param name="authorizationCode">
        /// The authorization code view model received from Google's authorization server.
        /// </param>
        /// <param name="taskCancellationToken">cancellation token</param>
        [AsyncTimeout(10000)]
        public async Task<ActionResult> IndexAsync(AuthorizationCodeResponseUrl authorizationCode, CancellationToken taskCancellationToken)
        {
            // AsyncTimeout cancels taskCancellationToken after 10000 ms, which stops the token
            // exchange.
            try
            {
                // No code means the server sent an error, and TokenErrorResponse is built from the
                // same callback fields.
                if (string.IsNullOrEmpty(authorizationCode.Code))
                {
                    var errorResponse = new TokenErrorResponse(authorizationCode);
                    Logger.Info("Received an error. The response is: {0}", errorResponse);
                    return OnTokenError(errorResponse);
                }

                // OAuth requires the redirect URI in the exchange to match the authorization
                // request exactly, so the query is cut off. A URL without "?" makes IndexOf return
                // -1 and Substring throw, which ends in the generic error below.
                Logger.Debug("Received authorization code");

                // Callback url is the same url that has been sent in the initial request.
                var url = Request.Url.ToString();
                // Remove the query string if any is present.
                url = url.Substring(0, url.IndexOf("?"));

                // Exchange the code for a token response and get the custom redirect
                var response
                    = await Flow.ExchangeCodeForTokenAsync(UserId, authorizationCode.Code, url, taskCancellationToken).ConfigureAwait(false);
                // The state value is looked up in the flow's data store under the same user ID,
                // and gives the page to return to after sign-in.
                var redirectUri
                  = await AuthWebUtility.ExtracRedirectFromState(
                      Flow.DataStore, UserId, authorizationCode.State).ConfigureAwait(false);

                // Redirect to the URL
                return new RedirectResult(redirectUri);

            }
            catch (Exception ex)
            {
                // Every failure, including a cancelled exchange, is logged and answered with fixed
                // text, so exception details never reach the browser.
                MqEventLog.LogError(ex);
                return Content("Error: the Google sign-in could not be completed. See event log for more information.", "text/plain");
            }

        }
    }
}
