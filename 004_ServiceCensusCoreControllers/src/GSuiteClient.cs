/*
 * Connects the Census web service to the Google Admin Directory API for the customer
 * "my_customer". It signs the browser in through AuthResources, reads organizational units, Chrome
 * OS devices and mobile devices into session tables, imports users through an import rule, and
 * moves, disables or annotates Chrome OS devices. OpenDirectoryService must succeed first on the
 * same instance, because the other Google calls use the _directory it sets. Before that, those
 * calls fail, and the failure is logged and reported as false, zero or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Entities;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Admin.Directory.directory_v1.Data;
using Google.Apis.Auth.OAuth2.Web;
using Google.Apis.Services;
using MqCenCore;
using MqCenCore.WebRequestEntity;
using MqUtilsNET;
using RecordImporter;
using ServiceCensusCore;

namespace GSuiteAPI
{
    /// <summary>
    /// The web service's side of Google's Directory service for the customer "my_customer". Each
    /// call logs its failure and gives false or an empty result.
    /// </summary>
    public class GSuiteClient
    {
        private const string Customer = "my_customer";
        private const string ApplicationName = "VIZOR";
        private const string NotEnabledPage = "/connect/GSuite/NotEnabled.htm";

        /// <summary>
        /// Null until OpenDirectoryService finds a stored credential; holds that credential for the
        /// calls made through this instance.
        /// </summary>
        private DirectoryService _directory;

        /// <summary>
        /// Opens the Directory service with the browser's stored Google token; without one the
        /// answer redirects to Google's authorization page, and without GSuiteClientId to the
        /// NotEnabled page.
        /// </summary>
        public async Task<StandardResponse> OpenDirectoryService(MqCensusSessionCore session, Controller controller)
        {
            // Starts as the not-enabled answer, so the early return and the catch keep Result
            // false. After an exception only the message changes, and Redirect still names the
            // NotEnabled page.
            var response = new StandardResponse { Result = false, Redirect = NotEnabledPage, Message = "GSuite is not enabled." };
            try
            {
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["GSuiteClientId"]))
                {
                    return response;
                }
                var metadata = AuthResources.AppFlowMetadata;
                var request = controller.Request;
                // The callback is the application root plus AuthCallback, resolved against the
                // request's host. With ApplicationPath "/census/" the path becomes "/census"
                // followed by AuthCallback; with "/" it is the AuthCallback path alone.
                string callback = new Uri(request.Url, request.ApplicationPath.TrimEnd('/') + metadata.AuthCallback).ToString();
                // AuthorizeAsync gives a credential when a token is stored for this browser's user
                // id, and otherwise a Google redirect URI. The current URL is passed so that the
                // sign-in comes back to this page.
                var result = await new AuthorizationCodeWebApp(metadata.Flow, callback, request.Url.ToString())
                    .AuthorizeAsync(metadata.GetUserId(controller), CancellationToken.None);
                if (result.Credential == null)
                {
                    response.Redirect = result.RedirectUri;
                    response.Message = "Sign in to Google first.";
                }
                else
                {
                    _directory = new DirectoryService(new BaseClientService.Initializer { HttpClientInitializer = result.Credential, ApplicationName = ApplicationName });
                    response.Result = true;
                    response.Redirect = "";
                    response.Message = "";
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                response.Message = "Problems opening the Directory service. See event log for more information.";
            }
            return response;
        }

        /// <summary>
        /// The table with these columns, emptied.
        /// </summary>
        private static DataTable EmptyTable(MqCensusSessionCore session, string name, params string[] columns)
        {
            // GetTable adds the table when it is missing. Existing columns are kept and only
            // missing ones are added, as strings, so older columns survive while every row is
            // dropped.
            var table = session.GetTable(name);
            foreach (var column in columns.Where(c => !table.Columns.Contains(c)))
            {
                table.Columns.Add(column, typeof(string));
            }
            table.Rows.Clear();
            return table;
        }

        public bool SyncOUs(MqCensusSessionCore session)
        {
            return Succeeds(() =>
            {
                // A null unit list in the response becomes an empty list, so the table is still
                // emptied.
                var units = _directory.Orgunits.List(Customer).Execute().OrganizationUnits ?? new List<OrgUnit>();
                var table = EmptyTable(session, "OrganizationalUnit", "OrgUnitPath", "Name", "Description");
                foreach (var unit in units)
                {
                    table.Rows.Add(unit.OrgUnitPath, unit.Name, unit.Description);
                }
            });
        }

        public IList<ChromeOsDevice> GetDevicesForImport(MqCensusSessionCore session)
        {
            try
            {
                var devices = _directory.Chromeosdevices.List(Customer).Execute().Chromeosdevices ?? new List<ChromeOsDevice>();
                var table = EmptyTable(session, "ChromeOSDevice", "DeviceId", "SerialNumber", "Model", "Status", "OrgUnitPath",
                    "AnnotatedUser", "AnnotatedLocation", "AnnotatedAssetId", "Notes");
                foreach (var d in devices)
                {
                    table.Rows.Add(d.DeviceId, d.SerialNumber, d.Model, d.Status, d.OrgUnitPath, d.AnnotatedUser, d.AnnotatedLocation, d.AnnotatedAssetId, d.Notes);
                }
                // Returns the Google objects as well, so the caller gets every device property,
                // not only the nine copied into the table.
                return devices;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                return new List<ChromeOsDevice>();
            }
        }

        public IList<MobileDevice> GetMobileDevicesForImport(MqCensusSessionCore session, string userName)
        {
            try
            {
                var request = _directory.Mobiledevices.List(Customer);
                request.Query = "email:" + userName;
                var devices = request.Execute().Mobiledevices ?? new List<MobileDevice>();
                var table = EmptyTable(session, "MobileDevice", "ResourceId", "Model", "Os", "Status", "Email");
                foreach (var d in devices)
                {
                    // A device can list several emails; they are joined with ";" into one cell,
                    // and a null list gives "".
                    table.Rows.Add(d.ResourceId, d.Model, d.Os, d.Status, string.Join(";", d.Email ?? new List<string>()));
                }
                return devices;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                return new List<MobileDevice>();
            }
        }

        /// <summary>
        /// True when the action ran; its failure is logged.
        /// </summary>
        private static bool Succeeds(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                return false;
            }
        }

        public bool UpdateDevicesOU(string[] devices, string ou)
        {
            // ou is an organizational unit path, and every listed device id is moved in the one
            // request.
            return Succeeds(() => _directory.Chromeosdevices.MoveDevicesToOu(new ChromeOsMoveDevicesToOu { DeviceIds = devices }, Customer, ou).Execute());
        }

        public bool DisableDevice(string deviceId)
        {
            return Succeeds(() => _directory.Chromeosdevices.Action(new ChromeOsDeviceAction { Action = "disable" }, Customer, deviceId).Execute());
        }

        /// <summary>
        /// The asset's tag, location, user and comments become the device's annotations and notes.
        /// </summary>
        public bool UpdateDevice(AssetBase asset)
        {
            var device = new ChromeOsDevice { AnnotatedAssetId = asset.AssetTag, AnnotatedLocation = asset.Location, AnnotatedUser = asset.UserName, Notes = asset.Comments };
            // Patch targets the device by asset.ExternalID, the Google device id.
            return Succeeds(() => _directory.Chromeosdevices.Patch(device, Customer, asset.ExternalID).Execute());
        }

        /// <summary>
        /// The OU that lost devices move to; empty means they are disabled instead.
        /// </summary>
        public string LostOU()
        {
            return ConfigurationManager.AppSettings["GSuiteLostOU"];
        }

        /// <summary>
        /// Imports the directory's users through the import rule named GSuite; gives the number
        /// of user accounts written.
        /// </summary>
        public int SyncUsers(MqCensusSessionCore session)
        {
            try
            {
                // Load throws when no ImportRule row is named GSuite, and Import throws when no
                // mapped field targets ExternalID; both land in the catch and give 0.
                var rule = ImportRule.Load(session, "GSuite");
                var request = _directory.Users.List();
                request.Customer = Customer;
                // The converter is handed _directory as well as the session and rule. A null
                // UsersValue becomes an empty list, which imports nothing and gives 0.
                return rule.Import(request.Execute().UsersValue ?? new List<User>(), new GoogleUserDataConverter(session, rule, _directory));
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                return 0;
            }
        }

        /// <summary>
        /// Empties the OU and device tables and forgets every stored Google token.
        /// </summary>
        public bool Reset(MqCensusSessionCore session)
        {
            return Succeeds(() =>
            {
                foreach (var name in new[] { "OrganizationalUnit", "ChromeOSDevice", "MobileDevice" })
                {
                    // Rows are cleared but the tables and their columns stay.
                    session.GetTable(name).Rows.Clear();
                }
                // ClearAsync removes the tokens of every browser, not just this one, so each user
                // must sign in to Google again. Wait blocks until it is done, and a failure
                // reaches Succeeds as an exception.
                AuthResources.AppFlowMetadata.Flow.DataStore.ClearAsync().Wait();
            });
        }

        /// <summary>
        /// Provider GSuite and the e-mail of the id_token stored for this browser; "" when there
        /// is none.
        /// </summary>
        public ExternalLogonInfo GetLogonInfo(HttpRequestBase request)
        {
            var info = new ExternalLogonInfo { Provider = "GSuite", UserName = "" };
            try
            {
                // Uses the same Session["user"] id as AuthResources; no id means no token and an
                // empty user name.
                var user = request.RequestContext.HttpContext.Session["user"];
                var token = user == null ? null : AuthResources.AppFlowMetadata.Flow.LoadTokenAsync(user.ToString(), CancellationToken.None).Result;
                if (token != null && token.IdToken != null)
                {
                    // An id_token is three base64url parts joined by dots, and the middle one
                    // holds the claims. "-" and "_" become "+" and "/" so that
                    // Convert.FromBase64String can read it.
                    string payload = token.IdToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
                    // Pads to a multiple of four: a payload of 10 characters gets (4 - 2) % 4 = 2
                    // "=" signs to reach 12, while one of 12 characters gets (4 - 0) % 4 = 0.
                    payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                    var claims = Google.Apis.Json.NewtonsoftJsonSerializer.Instance.Deserialize<Google.Apis.Auth.GoogleJsonWebSignature.Payload>(
                        Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                    // A token with no email claim also gives ""; any exception is logged and
                    // leaves the name empty.
                    info.UserName = claims.Email ?? "";
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            return info;
        }
    }
}
