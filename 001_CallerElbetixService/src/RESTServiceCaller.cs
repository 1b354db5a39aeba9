/*
 * Sends objects as JSON POST bodies through RestSharp and keeps a session token.
 * GetPostResponse<T> returns the reply text only for HTTP 200 and can add a token header taken
 * from SessionResources. GetPostResponse<T,R> deserializes that text with Json.NET.
 * ValidateSession decides whether a token must be fetched, and SetSessionToken requests one with
 * the stored credentials and writes it to SessionResources.Token, which later token-carrying calls
 * read. Errors are logged and turned into default values, not thrown.
 */
using System;
using System.Net;

using RestSharp;
using MqUtilsNET;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;
using Newtonsoft.Json;

namespace CallerElbetixService
{
    public class RESTServiceCaller
    {
        /// <summary>
        /// Returns default(R), which is null for reference types, when the reply was not 200, the
        /// body is empty, or deserialization throws.
        /// </summary>
        public R GetPostResponse<T, R>(string BaseUrl, string resource, T bodyPost, bool sendToken)
        {
            R Response = default(R);
            try
            {
                MqEventLog.LogInformation("RESTServiceCaller.GetPostResponse<T,R> Posting to:\n" + BaseUrl + resource, MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);

                string sResult = GetPostResponse<T>(BaseUrl, resource, bodyPost, sendToken);
                // A non-200 reply comes back as an empty string, so this check skips
                // deserialization in that case.
                if (!string.IsNullOrEmpty(sResult))
                {
                    Response = JsonConvert.DeserializeObject<R>(sResult);
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
            }

            return Response;
        }

        /// <summary>
        /// Returns an empty string for every status other than 200, including other success codes
        /// such as 201 or 204.
        /// </summary>
        public string GetPostResponse<T>(string BaseUrl, string resource, T bodyPost, bool sendToken)
        {
            IRestResponse Response = null;
            string sReturn = string.Empty;
            try
            {
                MqEventLog.LogInformation("RESTServiceCaller.GetPostResponse Posting to:\n" + BaseUrl + resource, MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
                RestClient restClient = new RestClient(BaseUrl);
                var restRequest = new RestRequest(Method.POST);
                if (sendToken)
                {
                    // The token is read from SessionResources at call time, so ValidateSession
                    // should run first to fill it.
                    restRequest.AddHeader("token", SessionResources.Token);
                }
                restRequest.Resource = resource;
                restRequest.RequestFormat = DataFormat.Json;
                restRequest.AddBody(bodyPost);
                // A null bodyPost throws here. The catch logs it and the method returns an empty
                // string.
                MqEventLog.LogInformation("RESTServiceCaller.GetPostResponse body:\n" + bodyPost.ToString(), MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
                Response = restClient.Execute(restRequest);
                // A reply that never arrived does not have status OK either, so it is logged in
                // the else branch.
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    sReturn = Response.Content;
                    MqEventLog.LogInformation("RESTServiceCaller.GetPostResponse Response OK:\n" + sReturn, MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
                }
                else
                {
                    MqEventLog.LogInformation("RESTServiceCaller.GetPostResponse Response Not OK:\n" + Response.Content + "\nStatus: " + Response.StatusCode.ToString() + "\nError: " + Response.ErrorMessage, MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
            }

            return sReturn;
        }

        /// <summary>
        /// Expired always forces a new token. For any other status an existing non-null token is
        /// accepted without contacting the server, and an empty string still counts as present.
        /// </summary>
        public bool ValidateSession(SessionStatus status)
        {
            ResponseToken response = null;
            bool bReturn = false;
            try
            {
                MqEventLog.LogInformation("RESTServiceCaller.ValidateSession Starting Status:\n" + status.ToString(), MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);

                if (status == SessionStatus.Expired)
                {
                    bReturn = SetSessionToken(ref response);
                }
                else if (SessionResources.Token != null)
                {
                    bReturn = true;
                }
                else
                {
                    bReturn = SetSessionToken(ref response);
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
                // Reports the session as invalid whenever validation itself throws.
                bReturn = false;
            }
            MqEventLog.LogInformation("RESTServiceCaller.ValidateSession Returning :\n" + bReturn, MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
            return bReturn;
          
        }

        /// <summary>
        /// Returns true only when a reply deserializes and its status is 0. The reply is also
        /// handed back through the ref parameter.
        /// </summary>
        private bool SetSessionToken(ref ResponseToken response)
        {
            MqEventLog.LogInformation("RESTServiceCaller.SetSessionToken Starting.", MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
            
            // sendToken is false because this request is what obtains the token in the first
            // place.
            response = GetPostResponse<TokenCredentials, ResponseToken>(
                ServiceResource.BaseURL,
                ServiceResource.getToken,
                SessionResources.Credentials, 
                false
                );
            if (response != null)
            {
                MqEventLog.LogInformation("RESTServiceCaller.SetSessionToken Response:\n" + response.ToString(), MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
                
                // A non-zero status leaves the existing SessionResources.Token unchanged.
                if (response.status == 0)
                {
                    // The token ends up equal to response.token, which may itself be null.
                    SessionResources.Token = response.token;

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                MqEventLog.LogInformation("RESTServiceCaller.SetSessionToken Response is null", MqEventLog.EventLogLevel.NEWLINE_BEFORE_AFTER);
                return false;
            }
        }
    }
}
