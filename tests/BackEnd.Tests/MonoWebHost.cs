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
        /// from machine.config, and FormsAuthentication wants the paths a host gives. So the tests
        /// give those paths, start System.Web once, and hand ConfigurationManager its own
        /// configuration back.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            var domain = AppDomain.CurrentDomain;
            domain.SetData(".appPath", domain.BaseDirectory);
            domain.SetData(".appVPath", "/connect");
            domain.SetData(".appId", "BackEnd.Tests");
            domain.SetData(".hostingVirtualPath", "/connect");
            domain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var own = ConfigurationManager.AppSettings != null ? configSystem.GetValue(null) : null;
            HttpUtility.UrlEncode(" ");
            configSystem.SetValue(null, own);
        }
    }
}
