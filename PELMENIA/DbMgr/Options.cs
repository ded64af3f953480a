/*
 * Reads and writes the dbMgr database connection settings (server, port, user) in an INI file
 * through the single shared instance `Inst`. Server and port fall back to the common settings when
 * the INI file has no usable value of its own.
 */
using System.Xml.Serialization;

namespace PELMENIA.DbMgr
{
	/// <summary>
	/// Options for the GPS suite.
	/// </summary>
	internal class Options
	{
        public const string dbMgrGUID = "{BD105CBB-2C76-435e-8881-04EF118752FA}";

        static public Options Inst = new Options();
        INIFiles.INIFile _iniFile = new INIFiles.INIFile(Headers.INIFileName, "dbMgr");
        PELMENIA.common.Settings _commonSettings = new common.Settings(Headers.INIFile);


        #region Accessors
        public string dbServer
        {
            get
            {
                // An empty or missing INI entry falls back to the common settings' server.
                string server = _iniFile.ReadString("dbServer", string.Empty);
                if(string.IsNullOrEmpty(server))
                    server = _commonSettings.DbServer;
                return server;
            }

            set{_iniFile.WriteString("dbServer", value);}
        }

        public int dbPort
        {
            get
            {
                // A result of -1 means the key is absent, and the common settings' port is used
                // instead. Any other value outside 1..65535 is replaced by 5432; for example, a
                // stored 0 or 70000 returns 5432.
                int port = _iniFile.ReadInt("dbPort", -1);
                if (port == -1)
                    port = _commonSettings.DbPort;
                else if(port <= 0 || port > 65535)
                    port = 5432;
                return port;
            }

            set{_iniFile.WriteInt("dbPort", value);}
        }

        public string dbUser
        {
            // Unlike server and port, the user has no common-settings fallback, only the literal
            // default.
            get{return _iniFile.ReadString("dbUser", "postgres");}
            set{_iniFile.WriteString("dbUser", value);}
        }
        #endregion
    }
}
