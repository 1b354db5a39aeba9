using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;

namespace System.Runtime.CompilerServices
{
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace BackEnd.Tests
{
    internal static class MonoWebHost
    {
        /// <summary>
        /// Under Mono, System.Web started outside a host takes ConfigurationManager over and answers
        /// from machine.config: start System.Web once and hand ConfigurationManager its own
        /// configuration back.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var own = ConfigurationManager.AppSettings != null ? configSystem.GetValue(null) : null;
            HttpUtility.UrlEncode(" ");
            configSystem.SetValue(null, own);
        }

        /// <summary>
        /// Runs the action with the application paths that a host gives and an HttpContext.Current,
        /// as FormsAuthentication wants them.
        /// </summary>
        internal static void Hosted(string url, Action action)
        {
            var domain = AppDomain.CurrentDomain;
            var paths = new[] { ".appPath", domain.BaseDirectory, ".appVPath", "/connect", ".hostingVirtualPath", "/connect",
                ".appId", "BackEnd.Tests", ".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location) };
            for (int i = 0; i < paths.Length; i += 2)
            {
                domain.SetData(paths[i], paths[i + 1]);
            }
            HttpContext.Current = new HttpContext(new HttpRequest("", url, ""), new HttpResponse(new StringWriter()));
            try
            {
                action();
            }
            finally
            {
                HttpContext.Current = null;
                for (int i = 0; i < paths.Length; i += 2)
                {
                    domain.SetData(paths[i], null);
                }
            }
        }
    }
}
