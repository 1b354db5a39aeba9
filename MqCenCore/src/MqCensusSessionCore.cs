using System;
using System.Data;
using System.IO;
using MqUtilsNET;

namespace MqCenCore
{
    /// <summary>
    /// A session on the Census data, which stand as one DataSet XML file (the session file).
    /// </summary>
    public class MqCensusSessionCore
    {
        private DataSet _data;
        private string _sessionFile;

        /// <summary>
        /// Reads the session file, a relative path being taken from the application's base
        /// directory; false when it can't be read.
        /// </summary>
        public bool OpenTrustedSession(string user, string sessionFile, string trustedKey)
        {
            try
            {
                _sessionFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sessionFile);
                _data = new DataSet("Census");
                _data.ReadXml(_sessionFile);
                MqEventLog.LogInformation("Census session opened for " + user + " on " + _sessionFile);
                return true;
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                _data = null;
                return false;
            }
        }

        /// <summary>
        /// Writes the data back to the session file with their schema.
        /// </summary>
        public void CloseSession()
        {
            _data.WriteXml(_sessionFile, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// The table of that name, added empty when the session has none.
        /// </summary>
        public DataTable GetTable(string name)
        {
            if (!_data.Tables.Contains(name))
            {
                _data.Tables.Add(name);
            }
            return _data.Tables[name];
        }
    }
}
