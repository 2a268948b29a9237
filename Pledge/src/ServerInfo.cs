using System;
using System.Data.Odbc;

namespace Pledge
{
    /// <summary>
    /// What the configured database server can do, asked of the server once.
    /// </summary>
    public class ServerInfo
    {
        private static ServerInfo _current;
        private bool _storedProcedures;

        private ServerInfo(string connect)
        {
            OdbcConnection conn = new OdbcConnection(connect);
            conn.Open();
            string version = new OdbcCommand("SELECT VERSION()", conn).ExecuteScalar().ToString();
            conn.Close();
            // MySQL has stored procedures from 5.0 on; MariaDB numbers start at 5 too.
            _storedProcedures = int.Parse(version.Split('.')[0]) >= 5;
        }

        public static ServerInfo Current
        {
            get
            {
                if (_current == null)
                    _current = new ServerInfo(ConfigFile.DBConnect);
                return _current;
            }
        }

        public bool SupportStoredProcedures
        {
            get { return _storedProcedures; }
        }
    }
}
