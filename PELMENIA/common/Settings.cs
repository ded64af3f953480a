/*
 * Gives typed access to the application's INI settings: each property reads or writes one key
 * through the INIFile given to the constructor. Most numeric getters replace a missing or
 * out-of-range value with a default, e.g. a stored proxy port of 70000 reads back as 8080. Setters
 * write whatever they get, so the range check happens only on read. The mode flags come from
 * command-line arguments, are static and are fixed once the type is initialized. Multi-user mode
 * switches the database properties to a second set of keys, so one INI file holds both
 * connections. WebProxy builds a new IWebProxy on each access from ProxyMode and the proxy keys.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using System.Net;

namespace PELMENIA.common
{
    public class Settings
    {
        /// <summary>
        /// Default database user, and also the name IsUr03MultiuserModeAdminUser compares against.
        /// </summary>
        private const string _multiuserAdminName = "postgres";
        private INIFiles.INIFile _iniFile;

        /// <summary>
        /// Set from the "admin" command-line argument when the type is initialized; there is no
        /// setter.
        /// </summary>
        private static bool _administrativeMode = Util.IsCmdArgumentExist("admin");
        private static bool _ur03MultiUserMode;
        private static bool _dbMgrMode;

        /// <summary>
        /// -1 means "not read yet"; the getter loads and caches the value on first use.
        /// </summary>
        private int _pelmeniaDeviceListUpdateTimeoutSec = -1;

        public Settings(INIFiles.INIFile iniFile)
        {
            // A null INI file is rejected here, so no property has to check it.
            if (iniFile == null)
                throw new ArgumentNullException("iniFile");

            _iniFile = iniFile;
        }


        //---------
        //--Language
        //---------
        public CultureInfo LanguageInterface
        {
            // A missing key falls back to the current culture's name. An unknown stored name makes
            // GetCultureInfo throw.
            get { return CultureInfo.GetCultureInfo(_iniFile.ReadString("language_interface", CultureInfo.CurrentCulture.Name)); }
            set { _iniFile.WriteString("language_interface", value.Name); }
        }

        //UR03Multiuser Mode
        public bool IsUr03MultiuserModeAdminUser
        {
            get
            {
                // True only in multi-user mode when the configured user equals the admin name
                // exactly; the comparison is ordinal and case-sensitive.
                return IsUr03MultiUserMode && DbUser == _multiuserAdminName;
            }
        }


        //---------
        //--WebProxy
        //---------
        public string ProxyServer
        {
            get { return _iniFile.ReadString("proxy_server", ""); }
            set { _iniFile.WriteString("proxy_server", value); }
        }

        public int ProxyPort
        {
            get
            {
                int port = _iniFile.ReadInt("proxy_port", 8080);

                // Valid TCP ports are 1..65535; zero, negative or larger values read back as 8080.
                if ((port <= 0) || (port > 65535))
                    port = 8080;

                return port;
            }
            set { _iniFile.WriteInt("proxy_port", value); }
        }

        public string ProxyUserName
        {
            get { return _iniFile.ReadString("proxy_user_name", ""); }
            set { _iniFile.WriteString("proxy_user_name", value); }
        }

        public string ProxyUserPass
        {
            get { return _iniFile.ReadSecureString("proxy_user_pass", ""); }
            set { _iniFile.WriteSecureString("proxy_user_pass", value); }
        }

        public string ProxyDomain
        {
            get { return _iniFile.ReadString("proxy_domain", ""); }
            set { _iniFile.WriteString("proxy_domain", value); }
        }

        public int ProxyMode
        {
            // GetCurrentWebProxy interprets this value: 0 means no proxy, 1 the system proxy, 2
            // the user-defined proxy, and any other value the system proxy without a check.
            get { return _iniFile.ReadInt("proxy_mode", 0); }
            set { _iniFile.WriteInt("proxy_mode", value); }
        }

        public IWebProxy WebProxy
        {
            // Each access builds a new proxy. In mode 2 a bad proxy setting can show a message box
            // and reset ProxyMode from inside this getter.
            get { return GetCurrentWebProxy(ProxyMode); }
        }


        //---------
        //--Database
        //---------

        public string DbServer
        {
            // The key name depends on the multi-user flag, so the same property reads "db_server"
            // or "db_server2".
            get { return _iniFile.ReadString(IsUr03MultiUserMode ? "db_server2" : "db_server", "localhost"); }
            set { _iniFile.WriteString(IsUr03MultiUserMode ? "db_server2" : "db_server", value); }
        }

        public int DbPort
        {
            get
            {
                int port = _iniFile.ReadInt(IsUr03MultiUserMode ? "db_port2" : "db_port", 5432);

                if ((port <= 0) || (port > 65535))
                    port = 5432;

                return port;
            }
            set { _iniFile.WriteInt(IsUr03MultiUserMode ? "db_port2" : "db_port", value); }
        }

        public string DbUser
        {
            get { return _iniFile.ReadString(IsUr03MultiUserMode ? "db_user2" : "db_user", _multiuserAdminName); }
            set { _iniFile.WriteString(IsUr03MultiUserMode ? "db_user2" : "db_user", value); }
        }

        public string DbPassword
        {
            // In multi-user mode a missing password reads as empty instead of the single-user
            // default.
            get { return _iniFile.ReadSecureString(IsUr03MultiUserMode ? "db_pass2" : "db_pass", IsUr03MultiUserMode ? String.Empty : "DB_PASSWORD_PLACEHOLDER"); }
            set { _iniFile.WriteSecureString(IsUr03MultiUserMode ? "db_pass2" : "db_pass", value); }
        }


        //---------
        //--Device list
        //---------

        public int PelmeniaDeviceListUpdateTimeoutSec
        {
            get
            {
                // The range check runs only when loading. A value set through the setter is cached
                // as is, so 2 would be returned until restart; a stored 2 reads back as 8.
                if (_pelmeniaDeviceListUpdateTimeoutSec == -1)
                {
                    _pelmeniaDeviceListUpdateTimeoutSec = _iniFile.ReadInt("device_lists_update_timeout", 8);
                    if (_pelmeniaDeviceListUpdateTimeoutSec > 3600 ||
                        _pelmeniaDeviceListUpdateTimeoutSec < 5)
                        _pelmeniaDeviceListUpdateTimeoutSec = 8;
                }

                return _pelmeniaDeviceListUpdateTimeoutSec;
            }

            set
            {
                _pelmeniaDeviceListUpdateTimeoutSec = value;
                _iniFile.WriteInt("device_lists_update_timeout", _pelmeniaDeviceListUpdateTimeoutSec);
            }
        }

        //---------
        //--Update URI
        //---------
        public Uri UpdateURI
        {
            get
            {
                string update_url = _iniFile.ReadString("update_url", Headers.DefaultUpdateURI.AbsoluteUri);
                // A trailing slash is added so that relative names later resolve inside the path
                // instead of replacing its last segment.
                if (!update_url.EndsWith("/", StringComparison.InvariantCultureIgnoreCase))
                    update_url += "/";

                Uri result;
                // A value equal to the default returns the shared default instance, and a value
                // that is not an absolute URI also falls back to it.
                if (update_url == Headers.DefaultUpdateURI.AbsoluteUri)
                    result = Headers.DefaultUpdateURI;
                else if (!Uri.TryCreate(update_url, UriKind.Absolute, out result))
                    result = Headers.DefaultUpdateURI;

                return result;
            }
            set { _iniFile.WriteString("update_url", value.AbsoluteUri); }
        }

        //-----
        //-----Track Tension
        //-----

        public float TrackTension
        {
            get
            {
                float tension = (float) _iniFile.ReadDouble("global_track_tension", 0.3);

                // Tension must be in 0..1; e.g. a stored 1.5 reads back as 0.3.
                if ((tension > 1.0f) || (tension < 0.0f))
                    tension = 0.3f;

                return tension;
            }
            set { _iniFile.WriteDouble("global_track_tension", value); }
        }

        //-----
        //-----Tracks
        //-----
        public int MaxPointsInTrack
        {
            get
            {
                int max_points = _iniFile.ReadInt("max_points_in_track", 20000);

                // Allowed range is 1000..100000; e.g. a stored 500 reads back as 20000.
                if ((max_points > 100000) || (max_points < 1000))
                    max_points = 20000;

                return max_points;
            }
            set { _iniFile.WriteInt("max_points_in_track", value); }
        }

        //-----
        //-----Другое
        //-----
        public bool Antialiasing
        {
            get { return _iniFile.ReadBool("gfx_anti_aliasing", true); }
            set { _iniFile.WriteBool("gfx_anti_aliasing", value); }
        }

        public int ZoomLevelOnTrackChange
        {
            get
            {
                int level = _iniFile.ReadInt("zoom_level_on_track_change", 10);

                // Levels outside MapConst's zoom limits fall back to this property's default; the
                // two zoom properties below work the same way.
                if ((level > MapConst.MaxMapZoom) || (MapConst.MinMapZoom > level))
                    level = 10;

                return level;
            }
            set { _iniFile.WriteInt("zoom_level_on_track_change", value); }
        }

        public int TrackDirectionMinZoomLevel
        {
            get
            {
                int level = _iniFile.ReadInt("track_direction_min_zoom_level", 11);

                if ((level > MapConst.MaxMapZoom) || (MapConst.MinMapZoom > level))
                    level = 11;

                return level;
            }
            set { _iniFile.WriteInt("track_direction_min_zoom_level", value); }
        }

        public int TrackViewMinZoomLevel
        {
            get
            {
                int level = _iniFile.ReadInt("track_view_min_zoom_level", 5);

                if ((level > MapConst.MaxMapZoom) || (MapConst.MinMapZoom > level))
                    level = 5;

                return level;
            }
            set { _iniFile.WriteInt("track_view_min_zoom_level", value); }
        }

        public bool IsAdministrativeMode
        {
            get { return _administrativeMode; }
        }

        /// <summary>
        /// A static constructor runs once per process. The db-mgr argument alone also turns on
        /// multi-user mode.
        /// </summary>
        static Settings()
        {
            _dbMgrMode = Util.IsCmdArgumentExist("db-mgr");
            _ur03MultiUserMode = _dbMgrMode || Util.IsCmdArgumentExist("multi-user");
        }

        public bool IsUr03MultiUserMode
        {
            get { return _ur03MultiUserMode; }
        }

        public bool IsDbMgrMode
        {
            get { return _dbMgrMode; }
        }

        //-----
        //-----Сигналы тревоги
        //-----

        public bool IsPlayAlarmSound
        {
            get { return _iniFile.ReadBool("play_alarm_sound", true); }
            set { _iniFile.WriteBool("play_alarm_sound", value); }
        }

        public bool IsUseSystemSpeakerForAlarm
        {
            get { return _iniFile.ReadBool("use_system_speaker", false); }
            set { _iniFile.WriteBool("use_system_speaker", value); }
        }

        //-------
        //-------Отчет
        //-------
        public TimeSpan MaxTrackTimeDelta
        {
            get
            {
                // Stored as whole days, so the setter drops any hours in value. A span outside
                // 1..30 days reads back as 7 days.
                TimeSpan span =
                    new TimeSpan(_iniFile.ReadInt("max_track_time_delta", 7), 0, 0, 0);

                if ((span.TotalDays < 1) || (span.TotalDays > 30)) span = TimeSpan.FromDays(7.0);

                return span;
            }
            set { _iniFile.WriteInt("max_track_time_delta", value.Days); }
        }

        public int ReportParkingRadius
        {
            get
            {
                int radius = _iniFile.ReadInt("report_parking_radius", 100);

                // Radius must be in 10..500; e.g. 5 reads back as 100.
                if ((radius < 10) ||
                    (radius > 500)) radius = 100;

                return radius;
            }
            set { _iniFile.WriteInt("report_parking_radius", value); }
        }

        public int ReportParkingTime
        {
            get
            {
                int time = _iniFile.ReadInt("report_parking_time", 10);

                // Allowed range is 1..1440; values outside it read back as 10.
                if ((time < 1)                    ||
                    (time > 1440))                    time = 10;

                return time;
            }
            set { _iniFile.WriteInt("report_parking_time", value); }
        }


        //----
        public int ReportNoSatellitesTime
        {
            get
            {
                int time = _iniFile.ReadInt("report_no_satellites_time", 10);

                // Same 1..1440 range and fallback of 10 as ReportParkingTime.
                if ((time < 1)
                    || (time > 1440)) time = 10;

                return time;
            }
            set { _iniFile.WriteInt("report_no_satellites_time", value); }
        }
        //-----
        //-----Отчет стоянка
        //-----

        public bool ReportShowMap
        {
            get { return _iniFile.ReadBool("report_show_map", false); }
            set { _iniFile.WriteBool("report_show_map", value); }
        }

        public bool ReportShowGPRSStatus
        {
            get { return _iniFile.ReadBool("report_show_gprs_status", false); }
            set { _iniFile.WriteBool("report_show_gprs_status", value); }
        }

        public int ReportInterpolationSteps
        {
            get
            {
                int steps = _iniFile.ReadInt("report_interpolation_steps", 20);

                // Allowed range is 2..60; values outside it read back as 20.
                if ((steps < 2) ||
                    (steps > 60)) steps = 20;

                return steps;
            }
            set { _iniFile.WriteInt("report_interpolation_steps", value); }
        }

        //-----
        //----- Отображение трека в реальном времени
        //-----
        public int RealTimeTrackMaxPointCount
        {
            get
            {
                int max_count = _iniFile.ReadInt("real_time_track_max_point_count", 5);

                // A missing key gives 5, but a stored value below 0 or above 100 gives 10.
                if ((max_count < 0) ||
                    (max_count > 100)) max_count = 10;


                return max_count;
            }
            set { _iniFile.WriteInt("real_time_track_max_point_count", value); }
        }
        
        public bool RealTimeTrackShowTailLine
        {
            get { return _iniFile.ReadBool("real_time_track_show_tail_line", false); }
            set { _iniFile.WriteBool("real_time_track_show_tail_line", value); }
        }

        //-----
        //----- Диалоги
        //-----
        public bool AlwaysShowTracksServerDialog
        {
            get { return _iniFile.ReadBool("always_show_tracks_server_dialog", false);}
            set { _iniFile.WriteBool("always_show_tracks_server_dialog", value);}
        }

        public bool AlwaysRemovedJitter
        {
            // A missing key counts as true; only a key that is present is read as a bool.
            get { return !_iniFile.IsKey("always_removed_jitter") || _iniFile.ReadBool("always_removed_jitter", false); }
            set { _iniFile.WriteBool("always_removed_jitter", value); }
        }

        public bool AlwaysChangeColorCarWhenChangeSensor
        {
            get { return _iniFile.ReadBool("always_change_color_car_when_change_sensor", false); }
            set { _iniFile.WriteBool("always_change_color_car_when_change_sensor", value); }
        }

        public int ChangedColorCar  
        {
            get
            {
                SolidBrush brush = new SolidBrush(Color.DarkRed);
                // The default is DarkRed stored as its ARGB integer; callers get the int, not a
                // Color.
                return _iniFile.ReadInt("changed_color_car", brush.Color.ToArgb());
            }
            set { _iniFile.WriteInt("changed_color_car", value); }
        }

        //============Кастомные методы============

        private IWebProxy GetCurrentWebProxy(int proxy_mode)
        {
            // Mode 0 means no proxy. Mode 1 uses the system proxy only if it changes the route to
            // a test address. Mode 2 uses the configured server and credentials. Any other value
            // returns the system proxy as is.
            switch (proxy_mode)
            {
                case 0:
                    return null;

                case 1:
                    IWebProxy system_proxy = WebRequest.GetSystemWebProxy();

                    Uri test_uri = new Uri(Headers.DefaultUpdateURI, @"gps_client_update2.ver");
                    Uri test_proxy = system_proxy.GetProxy(test_uri);

                    // GetProxy returns the destination URI itself when no proxy applies to it.
                    // Returning null here makes callers connect directly.
                    if (test_proxy == test_uri)
                        return null;

                    return system_proxy;
                case 2:

                    IWebProxy user_proxy = null;
                    try
                    {
                        // If the server string or port is rejected, the error is shown, ProxyMode
                        // is saved as 0 so later reads use no proxy, and this call returns null.
                        user_proxy = new WebProxy(ProxyServer, ProxyPort);
                        user_proxy.Credentials = new NetworkCredential(ProxyUserName, ProxyUserPass, ProxyDomain);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                            String.Format("{0}\t\n\n{1}: {2}\t", Language.Translate("IncorrectProxy"),
                                Language.Translate("ErrorText"),
                                ex.Message), Language.Translate("Warning"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                        ProxyMode = 0;
                    }
                    return user_proxy;

                default:
                    return WebRequest.GetSystemWebProxy();
            }
        }
    }
}
