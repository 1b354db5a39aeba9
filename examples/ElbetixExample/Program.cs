/*
 * Calls each of CallerJson's four token methods in turn and prints its raw reply. It then forces a
 * session check and prints the token it stored. Given a file path, it deserializes a
 * TransacctionsRequest, prints the validation messages, or prepares and prints the request once it
 * is valid.
 */
using System;
using System.IO;
using CallerElbetixService;
using Newtonsoft.Json;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;

namespace ElbetixExample
{
    /// <summary>
    /// Asks the token service for a token in each of CallerJson's four ways, opens a session, and
    /// validates and prepares the TransacctionsRequest in the JSON file given as argument, if any.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var caller = new CallerJson();
            string post = "";
            try
            {
                // With no server reachable, this throws WebException and leaves post unchanged, as
                // the tests show. The catch keeps the run going by putting the message in its
                // place.
                caller.GetPOSTResponse(ref post, null, null);
            }
            catch (Exception ex)
            {
                post = "failed: " + ex.Message;
            }
            Console.WriteLine("GetPOSTResponse: " + post);
            Console.WriteLine("GetResponseByWebClient: " + caller.GetResponseByWebClient());
            Console.WriteLine("GetResponseByFactory: " + caller.GetResponseByFactory());
            var rest = caller.GetResponseRESTSharp();
            Console.WriteLine("GetResponseRESTSharp: " + (rest == null ? "" : rest.Content));
            // Expired makes ValidateSession request a new token even when one is stored.
            Console.WriteLine("ValidateSession: " + new RESTServiceCaller().ValidateSession(SessionStatus.Expired));
            Console.WriteLine("Token: " + SessionResources.Token);

            if (args.Length > 0)
            {
                var request = JsonConvert.DeserializeObject<TransacctionsRequest>(File.ReadAllText(args[0]));
                var result = request.ValidateRequest();
                if (result.IsOk)
                {
                    request.PrepareRequest();
                    Console.WriteLine("Prepared request: " + request);
                }
                else
                {
                    // Each message begins with a newline, so the list starts on its own line.
                    Console.WriteLine("Validation messages:" + result.Messages);
                }
            }
        }
    }
}
