using System;
using System.Configuration;
using System.IO;

namespace MqCenCore
{
    /// <summary>
    /// The service's logon info file: lines User=... and CenSessionFile=...
    /// </summary>
    public class VNLogonInfoFile
    {
        public const string Setting_ServiceLogonInfoFile = "ServiceLogonInfoFile";

        public VNLogonInfoFile(string path)
        {
            foreach (var line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }
                string value = line.Substring(equals + 1).Trim();
                switch (line.Substring(0, equals).Trim())
                {
                    case "User": User = value; break;
                    case "CenSessionFile": CenSessionFile = value; break;
                }
            }
        }

        public string User { get; private set; }
        public string CenSessionFile { get; private set; }

        /// <summary>
        /// The ServiceLogonInfoFile setting, a relative path being taken from the application's
        /// base directory.
        /// </summary>
        public static string GetServiceLogonInfoFile()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[Setting_ServiceLogonInfoFile]);
        }
    }
}
