/*
 * Posts a fixed user and password to the token endpoint in four separate ways: a raw
 * HttpWebRequest, a WebClient, a WCF channel built from a web-HTTP contract, and a RestSharp
 * client. None of the methods calls another. Each one reads the base URL from the ServerFESWS app
 * setting and builds its own request, so they share no state. Credentials is the data contract
 * serialized as the JSON body, and ElbetixServiceContract describes the POST operation used by the
 * channel variant. Failures are logged, and only GetPOSTResponse lets them reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text;
using System.Configuration;
using RestSharp;
using MqUtilsNET;
using ProxyElbetix.Entities;

namespace CallerElbetixService
{
    public class CallerJson
    {
        #region Constants

        public const string Setting_ServerFESWS = "ServerFESWS";

        #endregion

        /// <summary>
        /// The result comes back through sReturn, which is assigned only after the whole response
        /// body is read. The extra header is added only when both the header name and the value are
        /// non-empty.
        /// </summary>
        public void GetPOSTResponse(ref string sReturn, string sHeader, string sHeaderValue)
        {
            string content = string.Empty;
            string sBaseURL = ConfigurationManager.AppSettings[Setting_ServerFESWS];
            // This is built outside the try, so a malformed or missing base URL throws straight to
            // the caller without the error log below.
            var serverURL = new Uri(sBaseURL + "/Token/TokenService/");
            try
            {
                var CredentialsInstance = new Credentials { user = "exampleuser", password = @"<password>" };
                var serializer = new DataContractJsonSerializer(typeof(Credentials));
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, CredentialsInstance);
                    // The serializer writes UTF-8 bytes, which are decoded here with the platform
                    // default encoding and encoded again as UTF-8 below. For ASCII-only values the
                    // text comes through unchanged.
                    content = Encoding.Default.GetString(stream.ToArray());
                }

                string sTmpRet = "";
                var request = (HttpWebRequest)WebRequest.Create(serverURL);
                MqEventLog.LogError(request.Address.AbsoluteUri);
                if (!string.IsNullOrEmpty(sHeader) && !string.IsNullOrEmpty(sHeaderValue))
                {
                    request.Headers.Add(sHeader, sHeaderValue);
                }
                request.Method = "POST";
                request.ContentType = "text/plain;charset=utf-8";
                
                var encoding = new UTF8Encoding();
                var bytes = encoding.GetBytes(content);
                // ContentLength is the byte count, not the character count, and it must be set
                // before the request stream is opened.
                request.ContentLength = bytes.Length;
                MqEventLog.LogError("Before GetRequest");
                // Disposing the request stream completes the body before GetResponse sends the
                // request.
                using (var newStream = request.GetRequestStream())
                    newStream.Write(bytes, 0, bytes.Length);

                // For error status codes GetResponse throws a WebException, so error bodies are
                // read in the catch block, not here.
                using (var httpResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = httpResponse.GetResponseStream())
                    {
                        var reader = new StreamReader(stream, Encoding.UTF8);
                        sTmpRet = reader.ReadToEnd();
                        MqEventLog.LogError(sTmpRet);
                    }
                }
                sReturn = sTmpRet;
            }
            catch (WebException ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);

                var errorResponse = new StringBuilder();
                var errorResponseData = "";
                // Response is null when no HTTP reply arrived, for example on a connection
                // failure, and then errorResponseData stays empty.
                if (ex.Response != null)
                {
                    using (Stream stream = ex.Response.GetResponseStream())
                    {
                        var reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                        errorResponseData = reader.ReadToEnd();
                        MqEventLog.LogError(ex);
                    }
                }
                errorResponse.Append("Error posting to URL [");
                errorResponse.Append(serverURL);
                errorResponse.Append("], POST Data: \n");
                // A fixed placeholder is logged in place of the body so the credentials are not
                // written to the log.
                errorResponse.Append("[credentials hidden]");
                errorResponse.Append("\n Headers:");
                errorResponse.Append(sHeader);
                errorResponse.Append("--");
                errorResponse.Append(sHeaderValue);
                errorResponse.Append("\nError Response:");
                errorResponse.Append(errorResponseData);
                MqEventLog.LogError(errorResponse.ToString());
                // Rethrowing keeps the original stack, and sReturn is left unassigned on this
                // path.
                throw;
            }
        }

        /// <summary>
        /// Returns the reply body, or an empty string if UploadString throws. UploadString also
        /// throws for error status codes, so error replies give an empty string as well.
        /// </summary>
        public string GetResponseByWebClient()
        {
            var response = "";
            try
            {
                MqEventLog.LogError("On WebClient");
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    string sBaseURL = ConfigurationManager.AppSettings[Setting_ServerFESWS];
                    response = client.UploadString(sBaseURL + "/Token/TokenService/", "POST", "{'user':'sampleuser','password':'<password>'}");
                    MqEventLog.LogError(response);
                }
                MqEventLog.LogError(response);
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
            }
            return response;
        }

        /// <summary>
        /// Returns the string produced by the contract's Token operation, or an empty string if any
        /// step throws.
        /// </summary>
        public string GetResponseByFactory()
        {
            string sTokenReturn = string.Empty;
            string json = string.Empty;
            ChannelFactory<ElbetixServiceContract> factory = null;

            try
            {
                string sBaseURL = ConfigurationManager.AppSettings[Setting_ServerFESWS];

                MqEventLog.LogError("On Factory");
                // WebHttpBehavior is what makes the channel send plain HTTP/REST requests instead
                // of SOAP messages. The contract's UriTemplate adds the token path to the address.
                var serviceEndpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(ElbetixServiceContract)), new WebHttpBinding(), new EndpointAddress(sBaseURL));
                MqEventLog.LogInformation("Set Behavior");
                serviceEndpoint.Behaviors.Add(new WebHttpBehavior());

                MqEventLog.LogInformation("Set Endpoint");
                factory = new ChannelFactory<ElbetixServiceContract>(serviceEndpoint);
                MqEventLog.LogInformation("Create Channel");
                var proxy = factory.CreateChannel();

                // The serializer is built for Credentials and is given a Credentials.
                var serializer = new DataContractJsonSerializer(typeof(Credentials));
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, new Credentials { user = "sampleuser", password = @"<password>" });
                    json = Encoding.Default.GetString(stream.ToArray());
                }

                MqEventLog.LogInformation("Credentials serialized");

                // Each Token call is a separate POST to the service. The first result is only
                // logged, and the value returned comes from the second call.
                MqEventLog.LogError(proxy.Token(json));
                sTokenReturn = proxy.Token(json);
                factory.Close();
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
                // The factory is still null if the failure happened before it was constructed,
                // hence the null-conditional call.
                factory?.Abort();
            }

            // Closing the factory closes the channel too; a failed call aborts them instead.
            return sTokenReturn;
        }

        /// <summary>
        /// Returns null only when an exception escapes. HTTP error statuses come back inside the
        /// response object, so the caller has to check its StatusCode.
        /// </summary>
        public IRestResponse GetResponseRESTSharp()
        {
            IRestResponse Response = null;
            try
            {
                MqEventLog.LogError("On GetResponseRESTSharp");
                string sBaseURL = ConfigurationManager.AppSettings[Setting_ServerFESWS];
                
                RestClient restClient = new RestClient(sBaseURL);
                var restRequest = new RestRequest(Method.POST);
                // The resource has no leading slash and is appended to the base URL given to
                // RestClient.
                restRequest.Resource = "Token/TokenService/";
                // RequestFormat is set before AddBody so that the body is serialized as JSON.
                restRequest.RequestFormat = DataFormat.Json;
                restRequest.AddBody(new ProxyElbetix.Entities.TokenCredentials { user = "sampleuser", password = @"<password>" });
                MqEventLog.LogError("Before restClient.Execute");
                Response = restClient.Execute(restRequest);
                
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
            }

            return Response;
        }
        
    }

    /// <summary>
    /// The lowercase property names become the JSON keys "user" and "password".
    /// </summary>
    [DataContract]
    public class Credentials
    {
        [DataMember]
        public string user { get; set; }

        [DataMember]
        public string password { get; set; }
    }

    [ServiceContract]
    public interface ElbetixServiceContract
    {
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, UriTemplate = @"/Token/TokenService/")]
        string Token(string credentials);
    }
}
