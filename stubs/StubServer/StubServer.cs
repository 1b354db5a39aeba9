// Stand-in, not the real services: on one loopback port it answers for the Elbetix back end's token
// service (POST /Token/TokenService/), the UDI rate SOAP service (POST /UDIs) and Google's sign-in
// endpoints (GET /auth, POST /token, POST /revoke), so that the examples, the web service and the
// tests run on this machine.
// Usage: StubServer.exe --port 8093 [--user name:password]... [--udi-rate 7.5] [--google-user a@b.c]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public class StubServer : IDisposable
    {
        private readonly Dictionary<string, string> _users = new Dictionary<string, string>();
        private readonly ConcurrentDictionary<string, bool> _issuedCodes = new ConcurrentDictionary<string, bool>();
        private readonly ConcurrentDictionary<string, bool> _issuedRefreshTokens = new ConcurrentDictionary<string, bool>();
        private readonly HttpListener _listener = new HttpListener();
        private string _udiRate = "0";
        private string _googleUser = "";

        public static void Main(string[] args)
        {
            var server = Start(args);
            Console.WriteLine("StubServer listening on " + string.Join(" ", server._listener.Prefixes));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Parses the arguments and starts listening on 127.0.0.1 at --port; requests are served
        /// on pool threads until Dispose.
        /// </summary>
        public static StubServer Start(string[] args)
        {
            var server = new StubServer();
            string port = "8093";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = args[i + 1]; break;
                    case "--udi-rate": server._udiRate = args[i + 1]; break;
                    case "--google-user": server._googleUser = args[i + 1]; break;
                    case "--user":
                        int colon = args[i + 1].IndexOf(':');
                        server._users[args[i + 1].Substring(0, colon)] = args[i + 1].Substring(colon + 1);
                        break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            server._listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server._listener.Start();
            new Thread(server.Listen) { IsBackground = true }.Start();
            return server;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string route = request.HttpMethod + " " + request.Url.AbsolutePath;
            try
            {
                switch (route)
                {
                    case "POST /Token/TokenService/": Token(context, body); break;
                    case "POST /UDIs": UdiRate(context); break;
                    case "GET /auth": Authorize(context); break;
                    case "POST /token": GoogleToken(context, HttpUtility.ParseQueryString(body)); break;
                    // Nothing is revoked, unlike Google. A token sent here keeps working
                    // afterwards.
                    case "POST /revoke": Send(context, 200, "application/json", "{}"); break;
                    default: Send(context, 404, "text/plain", "Not found: " + route); break;
                }
            }
            catch (Exception ex)
            {
                Send(context, 400, "text/plain", ex.Message);
            }
        }

        /// <summary>
        /// Takes the credentials as JSON (single quotes accepted) or as the XML-wrapped string a WCF
        /// channel sends; to the latter the reply goes back as a JSON string literal.
        /// </summary>
        private void Token(HttpListenerContext context, string body)
        {
            bool wrapped = body.TrimStart().StartsWith("<");
            if (wrapped)
            {
                body = XElement.Parse(body).Value;
            }
            var credentials = JObject.Parse(body);
            string user = (string)credentials["user"] ?? "";
            string password;
            var reply = _users.TryGetValue(user, out password) && password == (string)credentials["password"]
                ? new JObject { { "status", 0 }, { "token", NewSecret() } }
                : new JObject { { "status", 1 }, { "error", "Unknown user or password" } };
            string json = reply.ToString(Formatting.None);
            Send(context, 200, "application/json", wrapped ? JsonConvert.ToString(json) : json);
        }

        private void UdiRate(HttpListenerContext context)
        {
            Send(context, 200, "text/xml; charset=utf-8",
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\"><S:Body>" +
                "<ns2:obtValorMonedaResponse xmlns:ns2=\"http://aiontech.com.mx/\"><return><tasaValor>" +
                SecurityElement.Escape(_udiRate) +
                "</tasaValor></return></ns2:obtValorMonedaResponse></S:Body></S:Envelope>");
        }

        /// <summary>
        /// Unlike Google, no sign-in or consent page is shown, and neither client_id nor
        /// redirect_uri is checked. The browser is redirected at once with a fresh code.
        /// </summary>
        private void Authorize(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string code = NewSecret();
            _issuedCodes[code] = true;
            string redirectUri = query["redirect_uri"];
            context.Response.Redirect(redirectUri + (redirectUri.Contains("?") ? "&" : "?") +
                "code=" + Uri.EscapeDataString(code) + "&state=" + Uri.EscapeDataString(query["state"] ?? ""));
            context.Response.Close();
        }

        /// <summary>
        /// Exchanges an issued code or refresh token, each once, for new tokens.
        /// </summary>
        private void GoogleToken(HttpListenerContext context, System.Collections.Specialized.NameValueCollection form)
        {
            bool dummy;
            // A refresh token is removed on use and replaced below, so it works once. Google's
            // refresh tokens stay valid across uses, and its refresh replies normally carry no new
            // refresh token.
            bool granted = form["grant_type"] == "authorization_code" && form["code"] != null && _issuedCodes.TryRemove(form["code"], out dummy)
                || form["grant_type"] == "refresh_token" && form["refresh_token"] != null && _issuedRefreshTokens.TryRemove(form["refresh_token"], out dummy);
            if (!granted)
            {
                Send(context, 400, "application/json", "{\"error\":\"invalid_grant\"}");
                return;
            }
            string refreshToken = NewSecret();
            _issuedRefreshTokens[refreshToken] = true;
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            // Google sets iss to its own accounts host and sub to a numeric id. Here iss is fixed
            // text and sub repeats the e-mail.
            var payload = new JObject { { "iss", "StubServer" }, { "aud", form["client_id"] }, { "sub", _googleUser },
                { "email", _googleUser }, { "iat", now }, { "exp", now + 3600 } };
            // The header claims RS256, but the third part is random text rather than a signature.
            // Any check of the token against Google's keys fails.
            string idToken = Base64Url("{\"alg\":\"RS256\",\"typ\":\"JWT\"}") + "." +
                Base64Url(payload.ToString(Formatting.None)) + "." + Base64Url(NewSecret());
            var reply = new JObject { { "access_token", NewSecret() }, { "token_type", "Bearer" }, { "expires_in", 3600 },
                { "refresh_token", refreshToken }, { "id_token", idToken } };
            Send(context, 200, "application/json", reply.ToString(Formatting.None));
        }

        private static string Base64Url(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static string NewSecret()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static void Send(HttpListenerContext context, int status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
