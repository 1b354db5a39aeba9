using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using MqUtilsNET;

namespace MqCenCore
{
    public class ExternalLogonInfo
    {
        public string Provider { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// Signs a user that an external provider vouches for into the Census web application.
    /// </summary>
    public class ExternalLogon
    {
        private readonly HttpRequestBase _request;

        public ExternalLogon(HttpRequestBase request)
        {
            _request = request;
        }

        /// <summary>
        /// The application's root URL.
        /// </summary>
        public static string GetDefaultLogonURL(HttpRequestBase request)
        {
            return new Uri(request.Url, request.ApplicationPath.TrimEnd('/') + "/").ToString();
        }

        /// <summary>
        /// Signs in the Census user account whose UserName is the provider's (any case); its
        /// redirect carries the user name for the second factor.
        /// </summary>
        public bool SignIn(ExternalLogonInfo info, out string twoFactorRedirect)
        {
            twoFactorRedirect = "";
            var session = new MqCensusSessionCore();
            var logonInfo = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());
            if (!session.OpenTrustedSession(logonInfo.User, logonInfo.CenSessionFile, "TRUSTED_SESSION_KEY_PLACEHOLDER"))
            {
                return false;
            }
            var account = session.GetTable("UserAccount").Rows.Cast<DataRow>()
                .FirstOrDefault(r => string.Equals(MqCenUtils.IfNull(r[UserAccount.DtsFields.UserName.Name]), info.UserName, StringComparison.OrdinalIgnoreCase));
            if (account == null)
            {
                MqEventLog.LogInformation(info.Provider + " user " + info.UserName + " has no Census account.");
                return false;
            }
            string userName = MqCenUtils.IfNull(account[UserAccount.DtsFields.UserName.Name]);
            FormsAuthentication.SetAuthCookie(userName, false);
            twoFactorRedirect = "?user=" + HttpUtility.UrlEncode(userName);
            return true;
        }
    }
}
