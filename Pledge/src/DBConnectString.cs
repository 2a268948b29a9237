using System;

namespace Pledge
{
    /// <summary>
    /// The parts of an ODBC connection string: server, database, user, password and driver.
    /// </summary>
    public class DBConnectString
    {
        private string _server = "";
        private string _database = "";
        private string _user = "";
        private string _password = "";
        private string _driver = "";

        /// <summary>Takes apart a connection string; null gives empty parts.</summary>
        public DBConnectString(string connect)
        {
            if (connect == null)
                return;
            foreach (string part in connect.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq == -1)
                    continue;
                string value = part.Substring(eq + 1).Trim();
                switch (part.Substring(0, eq).Trim().ToLower())
                {
                    case "server": _server = value; break;
                    case "database": _database = value; break;
                    case "uid": case "user": _user = value; break;
                    case "pwd": case "password": _password = value; break;
                    case "driver": _driver = value.TrimStart('{').TrimEnd('}'); break;
                }
            }
        }

        public DBConnectString(string server, string database, string user, string password, string driver)
        {
            _server = server;
            _database = database;
            _user = user;
            _password = password;
            _driver = driver;
        }

        public string Server { get { return _server; } }
        public string Database { get { return _database; } }
        public string User { get { return _user; } }
        public string Password { get { return _password; } }
        public string Driver { get { return _driver; } }

        /// <summary>
        /// The ODBC connection string. Option 3 asks the driver for matched rather than changed
        /// rows, which the adapters' updates count on when a value is written unchanged.
        /// </summary>
        public override string ToString()
        {
            return "Driver={" + _driver + "};Server=" + _server + ";Database=" + _database
                + ";Uid=" + _user + ";Pwd=" + _password + ";Option=3";
        }
    }
}
