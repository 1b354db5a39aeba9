/*
 * Drives the MVC controllers directly, without a web server, through a small fake HttpContext and
 * session. Each test instance gets its own session file copy, and ServiceLogon.info in the output
 * folder points at that copy. This lets Table read back what the controllers saved. SignedIn does
 * the Google sign-in round trip: SyncUsers redirects to Stub.Url, and the Location from that
 * answer is fed to AuthCallbackController with the same FakeSession. The returned context then
 * carries the sign-in into later controller calls. Setting edits the shared test configuration
 * file, so tests that change a value restore it in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using Entities;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Admin.Directory.directory_v1.Data;
using Google.Apis.Auth.OAuth2.Mvc.Filters;
using Google.Apis.Auth.OAuth2.Responses;
using ServiceCensusCore.Controllers;
using ServiceCensusCore.RequestResponseEntities;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The little of an HTTP context that the controllers use: URL, query, form and session.
    /// </summary>
    internal class FakeContext : HttpContextBase
    {
        /// <summary>
        /// One request per context, built once from the URL given to the constructor.
        /// </summary>
        private readonly FakeRequest _request;
        private readonly FakeSession _session;

        public FakeContext(string url, FakeSession session = null)
        {
            _request = new FakeRequest(this, new Uri(url));
            // A session can be passed in so that the callback and the later controller calls share
            // state with the first request.
            _session = session ?? new FakeSession();
        }

        public override HttpRequestBase Request => _request;
        public override HttpSessionStateBase Session => _session;
        /// <summary>
        /// A Hashtable per context, as the base class leaves Items unimplemented.
        /// </summary>
        public override IDictionary Items { get; } = new Hashtable();

        private class FakeRequest : HttpRequestBase
        {
            private readonly FakeContext _context;
            private readonly Uri _url;

            public FakeRequest(FakeContext context, Uri url)
            {
                _context = context;
                _url = url;
            }

            public override Uri Url => _url;
            /// <summary>
            /// Matches the "/connect" path in App, so redirects built from the application path
            /// land under the test URL.
            /// </summary>
            public override string ApplicationPath => "/connect";
            /// <summary>
            /// Parsed again from the URL on every read, so it always reflects the URL passed to the
            /// constructor.
            /// </summary>
            public override NameValueCollection QueryString => HttpUtility.ParseQueryString(_url.Query);
            public override NameValueCollection Form { get; } = new NameValueCollection();
            /// <summary>
            /// A new RequestContext with empty route data on each read, pointing back to the owning
            /// FakeContext.
            /// </summary>
            public override RequestContext RequestContext => new RequestContext(_context, new RouteData());
        }
    }

    internal class FakeSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public override object this[string name]
        {
            // A missing key reads as null, as with real session state, instead of throwing
            // KeyNotFoundException.
            get { return _items.TryGetValue(name, out var value) ? value : null; }
            set { _items[name] = value; }
        }
    }

    [Collection("Stub")]
    public class WebServiceTests
    {
        private const string App = "http://127.0.0.1/connect/";
        /// <summary>
        /// xUnit creates a new test class instance per test, so each test gets its own copy.
        /// </summary>
        private readonly string _sessionFile = Census.CopySessionFile();

        public WebServiceTests()
        {
            // Rewritten for every test so that CenSessionFile names this test's copy. The
            // assertions that read Table after a controller call depend on it.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceLogon.info"), "User=census-service\nCenSessionFile=" + _sessionFile + "\n");
        }

        private static T Controller<T>(FakeContext context) where T : Controller, new()
        {
            var controller = new T();
            // Empty route data is enough for these actions. The context supplies Request and
            // Session.
            controller.ControllerContext = new ControllerContext(context, new RouteData(), controller);
            return controller;
        }

        private static GSuiteController GSuite(FakeContext context)
        {
            return Controller<GSuiteController>(context);
        }

        /// <summary>
        /// Sets an appSettings value in the tests' configuration file and has ConfigurationManager
        /// read it again, which Mono's RefreshSection does not.
        /// </summary>
        private static void Setting(string key, string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The key must already exist in the file, since the indexer returns null for a missing
            // key.
            config.AppSettings.Settings[key].Value = value;
            config.Save();
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            // Replaces the configuration system with a new instance of the same type, built
            // through its non-public constructor, so that the next AppSettings read loads the
            // saved file.
            configSystem.SetValue(null, Activator.CreateInstance(configSystem.GetValue(null).GetType(), true));
        }

        private static Task<ActionResult> Callback(string url, FakeSession session)
        {
            var callback = Controller<AuthCallbackController>(new FakeContext(url, session));
            var parameters = new Dictionary<string, object>();
            var method = typeof(AuthCallbackController).GetMethod("IndexAsync");
            // Runs the authorization-code filter by hand, as MVC would before the action. It is
            // expected to put the parsed "authorizationCode" into parameters for the next line.
            new AuthorizationCodeActionFilter().OnActionExecuting(new ActionExecutingContext(callback.ControllerContext,
                new ReflectedActionDescriptor(method, "IndexAsync", new ReflectedControllerDescriptor(typeof(AuthCallbackController))), parameters));
            return callback.IndexAsync((AuthorizationCodeResponseUrl)parameters["authorizationCode"], CancellationToken.None);
        }

        /// <summary>
        /// A browser that SyncUsers sent to Google's sign-in and that came back through the callback.
        /// </summary>
        private static async Task<FakeContext> SignedIn()
        {
            var context = new FakeContext(App + "GSuite/SyncUsers");
            // Before sign-in, SyncUsers returns Result false and a redirect to the sign-in page.
            var response = await GSuite(context).SyncUsers();
            Assert.False(response.Result);
            Assert.StartsWith(Stub.Url + "/auth?", response.Redirect);
            var signIn = (HttpWebRequest)WebRequest.Create(response.Redirect);
            // The sign-in answer is only inspected for its Location. Following it would request
            // the callback URL on 127.0.0.1.
            signIn.AllowAutoRedirect = false;
            string location;
            using (var reply = signIn.GetResponse())
            {
                location = reply.Headers["Location"];
            }
            Assert.StartsWith(App + "AuthCallback/IndexAsync?code=", location);
            // The callback gets the first context's session, so anything SyncUsers stored there is
            // found. It answers with a redirect back to SyncUsers.
            var back = (RedirectResult)await Callback(location, (FakeSession)context.Session);
            Assert.Equal(App + "GSuite/SyncUsers", back.Url);
            return context;
        }

        private System.Data.DataTable Table(string name)
        {
            // Opens a new session on every call, so the table shows what was last saved to the
            // file, not cached controller state.
            return Census.Open(_sessionFile).GetTable(name);
        }

        private static object Success(ActionResult result)
        {
            // Reads the "success" property of the JSON data object by name. The cast throws if the
            // action returned anything other than JSON.
            return new RouteValueDictionary(((JsonResult)result).Data)["success"];
        }

        private static ChromeOsDevice Device(string id)
        {
            // Single throws unless exactly one device has this ID, so a typo fails the test
            // instead of checking the wrong device.
            return new DirectoryService(null).Chromeosdevices.List("my_customer").Execute().Chromeosdevices.Single(d => d.DeviceId == id);
        }

        [Fact]
        public async Task SyncUsersImportsAfterGoogleSignIn()
        {
            using (Stub.Start())
            {
                var context = await SignedIn();
                var response = await GSuite(context).SyncUsers();
                Assert.True(response.Result);
                // After sign-in, SyncUsers serializes with empty Redirect and Message.
                Assert.Equal("{\"Result\":true,\"Redirect\":\"\",\"Message\":\"\"}", response.ToString());
                Assert.Equal("Sales Team;Sales;", Table("UserAccount").Select("UserName = 'ana@example.com'")[0]["Groups"]);
            }
        }

        [Fact]
        public async Task CallbackAnswersAnErrorAsText()
        {
            // An error parameter from Google comes back as plain text starting with "Error:".
            var answer = (ContentResult)await Callback(App + "AuthCallback/IndexAsync?error=access_denied", new FakeSession());
            Assert.StartsWith("Error: access_denied", answer.Content);
            // A code that cannot be exchanged gives a fixed message pointing to the event log
            // instead of the exception text.
            answer = (ContentResult)await Callback(App + "AuthCallback/IndexAsync?code=unknown&state=x", new FakeSession());
            Assert.Equal("Error: the Google sign-in could not be completed. See event log for more information.", answer.Content);
        }

        [Fact]
        public async Task ChromeDevicesAndOUsFillTheirTables()
        {
            using (Stub.Start())
            {
                var context = await SignedIn();
                // When signed in, the action fills the tables and redirects to IndexAsync instead
                // of returning data.
                var result = (RedirectToRouteResult)await GSuite(context).ChomeOSDevicesToXML();
                Assert.Equal("IndexAsync", result.RouteValues["action"]);
                Assert.Equal(4, Table("OrganizationalUnit").Rows.Count);
                Assert.Equal("5CD81234A1", Table("ChromeOSDevice").Select("DeviceId = 'cros-1001'")[0]["SerialNumber"]);
                Assert.IsType<ViewResult>(GSuite(context).IndexAsync(CancellationToken.None));

                // With sim=1, an unsigned context still gets a JsonResult.
                Assert.IsType<JsonResult>(await GSuite(new FakeContext(App + "GSuite/ChomeOSDevicesToXML?sim=1")).ChomeOSDevicesToXML());
            }
        }

        [Fact]
        public async Task UpdateDevicesOUMovesDevicesIntoAnExistingOU()
        {
            using (Stub.Start())
            {
                var gsuite = GSuite(await SignedIn());
                var moved = await gsuite.UpdateDevicesOU(new RequestSetDevicesOU { Devices = new[] { "cros-1004" }, OU = "/Sales" });
                Assert.Equal("OUs updated", moved.Message);
                Assert.Equal("/Sales", Device("cros-1004").OrgUnitPath);
                // An unknown OU fails, and the next assertion checks that the device was not
                // moved.
                Assert.False((await gsuite.UpdateDevicesOU(new RequestSetDevicesOU { Devices = new[] { "cros-1004" }, OU = "/Nowhere" })).Result);
                Assert.Equal("/Sales", Device("cros-1004").OrgUnitPath);
            }
        }

        [Fact]
        public async Task LostDevicesMoveToTheLostOUElseAreDisabled()
        {
            using (Stub.Start())
            {
                var gsuite = GSuite(await SignedIn());
                Assert.Equal("OU updated", (await gsuite.OnLostDevices(new RequestSetDevicesOU { Devices = new[] { "cros-1003" } })).Message);
                Assert.Equal("/Lost", Device("cros-1003").OrgUnitPath);
                // An unknown device ID fails while a lost OU is configured.
                Assert.False((await gsuite.OnLostDevices(new RequestSetDevicesOU { Devices = new[] { "cros-none" } })).Result);
                // With GSuiteLostOU empty, lost devices are disabled instead of moved. The finally
                // block restores "/Lost" for other tests.
                Setting("GSuiteLostOU", "");
                try
                {
                    Assert.Equal("Disabled", (await gsuite.OnLostDevices(new RequestSetDevicesOU { Devices = new[] { "cros-1002" } })).Message);
                    Assert.Equal("DISABLED", Device("cros-1002").Status);
                    Assert.False((await gsuite.OnLostDevices(new RequestSetDevicesOU { Devices = new[] { "cros-none" } })).Result);
                }
                finally
                {
                    Setting("GSuiteLostOU", "/Lost");
                }
                // An empty device ID also fails once the lost OU is back.
                Assert.False((await gsuite.OnLostDevices(new RequestSetDevicesOU { Devices = new[] { "" } })).Result);
            }
        }

        [Fact]
        public async Task UpdateDeviceAnnotatesTheGoogleDevice()
        {
            using (Stub.Start())
            {
                var gsuite = GSuite(await SignedIn());
                Assert.Equal(true, Success(await gsuite.UpdateDevice(new AssetBase { ExternalID = "cros-1001", AssetTag = "T-9", Location = "Mexico/HQ", UserName = "luis@example.com", Comments = "Checked" })));
                var device = Device("cros-1001");
                Assert.Equal(new[] { "T-9", "Mexico/HQ", "luis@example.com", "Checked" }, new[] { device.AnnotatedAssetId, device.AnnotatedLocation, device.AnnotatedUser, device.Notes });
                // Annotating an unknown device reports success false.
                Assert.Equal(false, Success(await gsuite.UpdateDevice(new AssetBase { ExternalID = "cros-none", AssetTag = "T-1" })));
            }
        }

        [Fact]
        public async Task MobileDevicesOfTheUserFillTheirTable()
        {
            using (Stub.Start())
            {
                // Without sign-in the action redirects to the sign-in page at Stub.Url.
                Assert.StartsWith(Stub.Url + "/auth?", ((RedirectResult)await GSuite(new FakeContext(App + "GSuite/MobileDevicesToXML")).MobileDevicesToXML("ana@example.com")).Url);
                Assert.IsType<JsonResult>(await GSuite(await SignedIn()).MobileDevicesToXML("ana@example.com"));
                // The user's two mobile devices are saved in the order shown.
                Assert.Equal(new object[] { "mob-2001", "mob-2002" }, Table("MobileDevice").Rows.Cast<System.Data.DataRow>().Select(r => r["ResourceId"]));
            }
        }

        [Fact]
        public async Task SyncAllThenResetEmptiesTheTablesAndForgetsTheToken()
        {
            using (Stub.Start())
            {
                // Without sign-in, SyncAll also redirects instead of syncing.
                Assert.IsType<RedirectResult>(await GSuite(new FakeContext(App + "GSuite/SyncAll")).SyncAll());
                var context = await SignedIn();
                Assert.Equal(true, Success(await GSuite(context).SyncAll()));
                Assert.Equal(4, Table("ChromeOSDevice").Rows.Count);
                Assert.Equal(4, Table("UserAccount").Rows.Count);
                Assert.True(GSuite(context).Reset().Result);
                // Reset empties both the ChromeOSDevice and OrganizationalUnit tables.
                Assert.Equal(0, Table("ChromeOSDevice").Rows.Count + Table("OrganizationalUnit").Rows.Count);
                // After Reset the next SyncUsers fails again, so the sign-in from this context is
                // no longer used.
                Assert.False((await GSuite(context).SyncUsers()).Result);
            }
        }

        [Fact]
        public async Task LogOnSignsInTheGoogleUserWithACensusAccount()
        {
            using (Stub.Start())
            {
                var context = await SignedIn();
                await GSuite(context).SyncUsers();
                // FormsAuthentication needs hosted application paths and HttpContext.Current,
                // which Hosted sets for the call and clears afterwards.
                MonoWebHost.Hosted(App, () =>
                {
                    // The signed-in user name is URL-encoded into the query, and the forms cookie
                    // is the first cookie written.
                    Assert.Equal(App + "?user=ana%40example.com", GSuite(context).LogOn().Url);
                    Assert.Equal(FormsAuthentication.FormsCookieName, HttpContext.Current.Response.Cookies[0].Name);
                });
                // An unsigned context is sent to App with no user.
                Assert.Equal(App, GSuite(new FakeContext(App + "GSuite/LogOn")).LogOn().Url);
            }
        }

        [Fact]
        public async Task WithoutAClientIdGSuiteIsNotEnabled()
        {
            // An empty client ID turns GSuite off. The finally block restores "census-gsuite"
            // because the configuration file is shared by all tests.
            Setting("GSuiteClientId", "");
            try
            {
                var context = new FakeContext(App + "GSuite/SyncUsers");
                Assert.Equal("/connect/GSuite/NotEnabled.htm", (await GSuite(context).SyncUsers()).Redirect);
                // ChomeOSDevicesToXML also redirects to NotEnabled.htm under the application path.
                Assert.Equal("/connect/GSuite/NotEnabled.htm", ((RedirectResult)await GSuite(context).ChomeOSDevicesToXML()).Url);
            }
            finally
            {
                Setting("GSuiteClientId", "census-gsuite");
            }
        }
    }
}
