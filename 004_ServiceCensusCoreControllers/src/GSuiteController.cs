/*
 * Exposes MVC actions that import Google directory devices and users, move devices between OUs,
 * and reset or update census data. Nearly every action follows the same sequence: read the service
 * logon info file, open a trusted MqCensusSessionCore with it, create a GSuiteClient, and call
 * OpenDirectoryService with this controller. Only when that call reports Result true does the
 * action do its directory work and close the session. Errors are written to MqEventLog, and the
 * caller gets a failure response built before the try, which points Redirect at the NotEnabled
 * page. SyncAll combines the device and user syncs.
 */
using GSuiteAPI;
using MqUtilsNET;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Mvc;
using Entities;
using MqCenCore;
using Google.Apis.Admin.Directory.directory_v1.Data;
using System.Linq;
using ServiceCensusCore.RequestResponseEntities;
using MqCenCore.WebRequestEntity;
using Google.Apis.Admin.Directory.directory_v1;

namespace ServiceCensusCore.Controllers
{
    public class GSuiteController : Controller
    {
        /// <summary>
        /// Query string key that ChomeOSDevicesToXML reads to decide whether to skip all directory
        /// calls.
        /// </summary>
        private const string QRY_STR_SIMULATION_MODE = "sim";
        const string ApplicationName = "VIZOR";
        /// <summary>
        /// Opens the directory service and fetches mobile devices for userName. On success it
        /// returns a JSON message telling the user to close the window; otherwise it redirects to
        /// the URL supplied by OpenDirectoryService.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> MobileDevicesToXML(string userName)
        {
            IList<MobileDevice> mobilesDevices = null;
            try
            {
                ActionResult ret;
                MqCensusSessionCore session = new MqCensusSessionCore();
                VNLogonInfoFile info = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());

                session.OpenTrustedSession(info.User, info.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER");

                GSuiteClient client = new GSuiteClient();
                StandardResponse serviceResponse = await client.OpenDirectoryService(session, this);

                // When Result is false, the response's Redirect is the destination, so the device
                // fetch is skipped.
                if (serviceResponse.Result)
                {
                    mobilesDevices = client.GetMobileDevicesForImport(session, userName);

                    ret = Json(new { Success = true, Message = "Now you can close this window"}, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    ret = Redirect(serviceResponse.Redirect);
                }

                session.CloseSession();
                return ret;
            }
            catch (Exception)
            {
                // Rethrows unchanged, so errors here reach the MVC pipeline instead of the event
                // log.
                throw;
            }
        }
        /// <summary>
        /// Imports ChromeOS devices. The result is a redirect to IndexAsync on success, a redirect
        /// from OpenDirectoryService when the service is not available, or the failure JSON below
        /// in every other case, including simulation mode and exceptions.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> ChomeOSDevicesToXML()
        {
            ActionResult ret = Json(new { success = false, match = false, message = "Problems synchronizing devices. See event log for more information." }, JsonRequestBehavior.AllowGet);

            try
            {
                MqEventLog.LogInformation("Starting synchronization with Google.");
                
                MqCensusSessionCore session = new MqCensusSessionCore();
                VNLogonInfoFile info = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());

                session.OpenTrustedSession(info.User, info.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER");
                
                // Default used when simulation mode skips the service; only OpenDirectoryService
                // replaces it.
                StandardResponse serviceResponse = new StandardResponse() { Result = false, Redirect = "/connect/GSuite/NotEnabled.htm", Message = "Problems synchronizing devices. See event log for more information." };

                // With ?sim set to a true value, the session is still opened and closed, but no
                // Google call is made and the failure JSON is returned.
                bool lsimulationMode = MqCenUtils.IfNullBoolean(Request.QueryString[QRY_STR_SIMULATION_MODE]);
                
                if (!lsimulationMode)
                {
                    GSuiteClient client = new GSuiteClient();
                    serviceResponse = await client.OpenDirectoryService(session, this);

                    if (serviceResponse.Result)
                    {
                        // OUs are synchronized before devices are fetched for import, both within
                        // the same session.
                        client.SyncOUs(session);

                        client.GetDevicesForImport(session);

                        // SyncAll relies on this RedirectToRouteResult type to tell whether the
                        // device sync succeeded.
                        ret = RedirectToAction("IndexAsync", "GSuite");
                    }
                    else
                    {
                        ret = Redirect(serviceResponse.Redirect);
                    }

                    client = null;
                }

                session.CloseSession();
                session = null;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }

            return ret;
        }
        /// <summary>
        /// Builds the default logon URL from the request, then tries an external sign-in with the
        /// logon info taken from GSuiteClient. If SignIn returns true, its two-factor fragment is
        /// appended to the URL. If an exception occurs, the redirect still goes to whatever URL was
        /// built up to that point.
        /// </summary>
        public RedirectResult LogOn()
        {
            string logonURL = "";
            try
            {
                logonURL = ExternalLogon.GetDefaultLogonURL(this.HttpContext.Request);

                MqEventLog.LogInformation("Redirect to:" + logonURL);

                GSuiteClient client = new GSuiteClient();

                ExternalLogonInfo info = client.GetLogonInfo(this.Request);

                ExternalLogon externaLogon = new ExternalLogon(this.Request);

                string twofactorRedir;
                if (externaLogon.SignIn(info, out twofactorRedir))
                {
                    logonURL += twofactorRedir;
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }

            return Redirect(logonURL);
        }
        /// <summary>
        /// Renders the default view; ChomeOSDevicesToXML redirects here after a successful device
        /// sync.
        /// </summary>
        [HttpGet]
        public ActionResult IndexAsync(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                return View();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Moves request.Devices into request.OU. If OpenDirectoryService fails, its own response,
        /// including its Redirect, is returned unchanged.
        /// </summary>
        [HttpPost]
        public async Task<StandardResponse> UpdateDevicesOU(RequestSetDevicesOU request)
        {
            StandardResponse serviceResponse = new StandardResponse() { Result = false, Redirect = "/connect/GSuite/NotEnabled.htm", Message = "Problems synchronizing devices. See event log for more information." };

            try
            {
                MqCensusSessionCore session = new MqCensusSessionCore();
                VNLogonInfoFile info = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());

                session.OpenTrustedSession(info.User, info.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER");

                GSuiteClient client = new GSuiteClient();
                serviceResponse = await client.OpenDirectoryService(session, this);

                if (serviceResponse.Result)
                {
                    // Result is reset to false after the service opens, so a false return from
                    // UpdateDevicesOU still reports failure instead of the service's success.
                    serviceResponse.Result = false;
                    serviceResponse.Message = "Problems synchronizing devices. See event log for more information.";
                    // A null Devices list is logged as an empty string; otherwise the IDs are
                    // joined with commas, for example "a,b".
                    MqEventLog.LogInformation("Directory Service opened, setting devices:" + (request.Devices == null ? "" : string.Join(",", request.Devices)) + " to OU:" + request.OU);

                    if(client.UpdateDevicesOU(request.Devices, request.OU))
                    {
                        serviceResponse.Result = true;
                        serviceResponse.Redirect = "";
                        serviceResponse.Message = "OUs updated";
                    }
                }

                session.CloseSession();
                session = null;
                client = null;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            return serviceResponse;
        }
        /// <summary>
        /// Handles a lost device by using only the first ID in request.Devices. If the client
        /// reports a lost OU, the device is moved into it; if not, the device is disabled.
        /// </summary>
        [HttpPost]
        public async Task<StandardResponse> OnLostDevices(RequestSetDevicesOU request)
        {
            StandardResponse serviceResponse = new StandardResponse() { Result = false, Redirect = "/connect/GSuite/NotEnabled.htm", Message = "Problems synchronizing devices. See event log for more information." };

            try
            {
                // If Devices is null or empty this index throws; the catch logs the error and the
                // default failure response is returned.
                string deviceGUID = request.Devices[0];
                if (string.IsNullOrEmpty(deviceGUID))
                {
                    return serviceResponse;
                }
                
                MqCensusSessionCore session = new MqCensusSessionCore();
                VNLogonInfoFile info = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());

                session.OpenTrustedSession(info.User, info.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER");

                GSuiteClient client = new GSuiteClient();
                serviceResponse = await client.OpenDirectoryService(session, this);

                if (serviceResponse.Result)
                {
                    serviceResponse.Result = false;
                    serviceResponse.Message = "Problems synchronizing devices. See event log for more information.";
                    string lostOU = client.LostOU();

                    // An empty lost OU name means no lost OU is set up, so the device is disabled
                    // instead of moved.
                    if (string.IsNullOrEmpty(lostOU))
                    {
                        MqEventLog.LogInformation("Directory Service opened, disabling device:" + deviceGUID);

                        if (client.DisableDevice(deviceGUID))
                        {
                            serviceResponse.Result = true;
                            serviceResponse.Redirect = "";
                            serviceResponse.Message = "Disabled";
                        }
                    }
                    else
                    {
                        MqEventLog.LogInformation("Directory Service opened, moving to the lost OU the device :" + deviceGUID);

                        // Wrapped in a one-element array so the same UpdateDevicesOU call used for
                        // bulk moves can be reused.
                        string[] devices = new string[] { deviceGUID };
                        if (client.UpdateDevicesOU(devices, lostOU))
                        {
                            serviceResponse.Result = true;
                            serviceResponse.Redirect = "";
                            serviceResponse.Message = "OU updated";
                        }
                    }

                    
                }

                session.CloseSession();
                session = null;
                client = null;

                deviceGUID = null;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            return serviceResponse;
        }
        /// <summary>
        /// Calls client.Reset without opening the directory service. Result becomes true as soon as
        /// Reset returns without throwing.
        /// </summary>
        [HttpGet]
        public StandardResponse Reset()
        {
            StandardResponse serviceResponse = new StandardResponse() { Result = false, Redirect = "/connect/GSuite/NotEnabled.htm", Message = "See event log for more information." };

            try
            {
                MqCensusSessionCore session = new MqCensusSessionCore();
                VNLogonInfoFile info = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());

                session.OpenTrustedSession(info.User, info.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER");

                GSuiteClient client = new GSuiteClient();

                client.Reset(session);

                serviceResponse.Result = true;
                serviceResponse.Redirect = "";
                serviceResponse.Message = "";

                session.CloseSession();
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            return serviceResponse;
        }
        /// <summary>
        /// Syncs users after the directory service opens. A response with Result false carries
        /// either the OpenDirectoryService response or the default, depending on whether that call
        /// was reached.
        /// </summary>
        [HttpGet]
        public async Task<StandardResponse> SyncUsers()
        {
            StandardResponse serviceResponse = new StandardResponse() { Result = false, Redirect = "/connect/GSuite/NotEnabled.htm", Message = "See event log for more information." };

            try
            {
                
                MqCensusSessionCore session = new MqCensusSessionCore();
                VNLogonInfoFile info = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());

                session.OpenTrustedSession(info.User, info.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER");

                GSuiteClient client = new GSuiteClient();
                serviceResponse = await client.OpenDirectoryService(session, this);

                if (serviceResponse.Result)
                {
                    client.SyncUsers(session);

                    // Success is reported whenever SyncUsers returns without throwing, since it
                    // gives no result of its own to check.
                    serviceResponse.Result = true;
                    serviceResponse.Redirect = "";
                    serviceResponse.Message = "";
                }

                session.CloseSession();
                session = null;
                client = null;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            return serviceResponse;
        }
        /// <summary>
        /// Runs both device and user sync, each with its own trusted session. A device result that
        /// is not a RedirectToRouteResult is returned as it stands. For example, a redirect to the
        /// NotEnabled page or the failure JSON wins even if the user sync succeeded. Only when
        /// devices succeed is a failed user sync reported, using users.Message.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> SyncAll()
        {
            ActionResult ret = Json(new { success = true, match = false, message = "Sync done." }, JsonRequestBehavior.AllowGet);

            try
            {
                ActionResult devices = await ChomeOSDevicesToXML();
                // The user sync always runs, even when the device sync failed.
                StandardResponse users = await SyncUsers();
                if (!(devices is RedirectToRouteResult))
                {
                    ret = devices;
                }
                else if (!users.Result)
                {
                    ret = Json(new { success = false, match = false, message = users.Message }, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            return ret;
        }

        /// <summary>
        /// Pushes a single asset's changes to Google. Unlike the other actions, it checks the
        /// return value of OpenTrustedSession and never redirects: any failure, including an
        /// unavailable service, returns the failure JSON.
        /// </summary>
        public async Task<ActionResult> UpdateDevice(AssetBase asset)
        {
            MqEventLog.LogInformation("Updating device in Google:" + asset.ExternalID);

            ActionResult ret = Json(new { success = false, match = false, message = "Problems synchronizing devices. See event log for more information." }, JsonRequestBehavior.AllowGet);

            try
            {
                
                MqCensusSessionCore session = new MqCensusSessionCore();
                VNLogonInfoFile info = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());
                if (session.OpenTrustedSession(info.User, info.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER"))
                {
                    GSuiteClient client = new GSuiteClient();
                    StandardResponse serviceResponse = await client.OpenDirectoryService(session, this);

                    // Short-circuit evaluation means UpdateDevice is only called after the service
                    // opens successfully.
                    if (serviceResponse.Result && client.UpdateDevice(asset))
                    {
                        ret = Json(new { success = true, match = false, message = "Sync done." }, JsonRequestBehavior.AllowGet);
                    }

                    client = null;
                    session.CloseSession();
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }

            return ret;
        }
    }
}
