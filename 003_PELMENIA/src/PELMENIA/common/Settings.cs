/*
 * Gives typed access to application settings stored in an INI file, plus process-wide mode flags
 * taken from the command line. Most properties read or write their key on each access. A stored
 * value outside its range is replaced by a default when read, without rewriting the file. The
 * static flags are set once in the static constructor and shared by all instances, and the
 * multi-user flag also switches the database properties to alternate keys. WebProxy turns the
 * proxy settings into an IWebProxy and may reset the stored mode when a manual proxy can't be
 * built.
 */
using System;
using System.Net;
using garvedex;
using System.Globalization;

using INIFiles;

namespace PELMENIA.common
{
    public class Settings
    {
        #region Settings - privates...
        #region Settings - settings names
        /// <summary>
        /// Key names in the INI file for the proxy and interface-language settings.
        /// </summary>
        private const String _settingsProxyUseName = "proxy_mode";
        private const String _settingsProxyAddressName = "proxy_server";
        private const String _settingsProxyPortName = "proxy_port";
        private const String _settingsProxyUserLoginName = "proxy_user_name";
        private const String _settingsProxyUserPasswordName = "proxy_user_pass";
        private const String _settingsProxyUserDomainName = "proxy_domain";
        private const String _settingsLanguageInterface = "language_interface";
        #endregion
        /// <summary>
        /// DbUser is compared to this name to decide whether the multi-user admin is the current
        /// user.
        /// </summary>
        private const String _multiuserAdminName = "postgres";
        private INIFile _iniFile;
        #endregion

        #region Settings - ctors...
        public Settings(INIFile iniFile)
        {
            if (iniFile == null)
                throw new ArgumentNullException("iniFile");
            _iniFile = iniFile;
        }
        #endregion

        #region Settings - public properties...
        public CultureInfo LanguageInterface 
        {
            get
            {
                // Falls back to the current culture's name when the key is absent; GetCultureInfo
                // throws for a stored name it doesn't recognize.
                string iso_lang_name = _iniFile.ReadString(_settingsLanguageInterface, CultureInfo.CurrentCulture.Name);
                return CultureInfo.GetCultureInfo(iso_lang_name);
            }
            set
            {
                _iniFile.WriteString(_settingsLanguageInterface, value.Name);
            }
        }
        #region Settings - properties, for PELMENIA-Administration utility only...
        //Admin utility working as Multi-User mode?
        //Single-user: settings - db_server, db_port, db_user, db_pass
        //Multi-user: settings - db_server2, db_port2, db_user2, db_pass2
        public bool IsUr03MultiuserModeAdminUser
        {
            // In multi-user mode DbUser reads db_user2 with the default "postgres", so a missing
            // db_user2 key already counts as the admin user.
            get { return IsUr03MultiUserMode && DbUser == _multiuserAdminName; }
        }
        #endregion
        #region Settings - properties, Proxy section...
        public String ProxyServer
        {
            get { return _iniFile.ReadString(_settingsProxyAddressName, ""); }
            set { _iniFile.WriteString(_settingsProxyAddressName, value); }
        }

        public Int32 ProxyPort
        {
            get
            {
                // Any value outside 1..65535, such as 0 or 70000, reads back as 8080; the setter
                // stores whatever it is given.
                int proxyPort = _iniFile.ReadInt(_settingsProxyPortName, 8080);
                if (proxyPort <= 0 || proxyPort > 65535)
                    proxyPort = 8080;
                return proxyPort;
            }
            set { _iniFile.WriteInt(_settingsProxyPortName, value); }
        }

        public String ProxyUserName
        {
            get { return _iniFile.ReadString(_settingsProxyUserLoginName, ""); }
            set { _iniFile.WriteString(_settingsProxyUserLoginName, value); }
        }

        public String ProxyUserPass
        {
            // The password goes through the secure read and write calls instead of the plain
            // string calls used for the other proxy fields.
            get { return _iniFile.ReadSecureString(_settingsProxyUserPasswordName, ""); }
            set { _iniFile.WriteSecureString(_settingsProxyUserPasswordName, value); }
        }

        public String ProxyDomain
        {
            get { return _iniFile.ReadString(_settingsProxyUserDomainName, ""); }
            set { _iniFile.WriteString(_settingsProxyUserDomainName, value); }
        }

        public Int32 ProxyMode
        {
            get { return _iniFile.ReadInt(_settingsProxyUseName, 0); }
            set { _iniFile.WriteInt(_settingsProxyUseName, value); }
        }

        public IWebProxy WebProxy
        {
            // A new proxy is built on each read from the current ProxyMode.
            get{ return GetCurrentWebProxy(ProxyMode); }
        }

        private IWebProxy GetCurrentWebProxy(int proxy_mode)
        {
            switch (proxy_mode)
            {
                case 0: // case 0: NoProxy;  Disabled
                    return null;
                case 1: // case 1:  IE Settings;  
                    // GetProxy returns the destination itself when the system settings bypass the
                    // proxy for it, so null is returned in that case and requests go direct.
                    IWebProxy webproxy = WebRequest.GetSystemWebProxy();
                    // The probe address is formed relative to the default update URI.
                    Uri pelmenia_site = new Uri(Headers.DefaultUpdateURI, "gps_client_update2.ver");
                    if (webproxy.GetProxy(pelmenia_site) == pelmenia_site)
                        return null;
                    else
                        return webproxy;
                case 2: // case 2:  My Manual Settings;  
                    IWebProxy user_proxy = null;
                    try
                    {
                        // The WebProxy constructor throws for a server string that can't form a
                        // valid URI, which lands in the catch below.
                        user_proxy = new WebProxy(ProxyServer, ProxyPort);
                        user_proxy.Credentials = new NetworkCredential(ProxyUserName, ProxyUserPass, ProxyDomain);
                    }
                    catch (Exception Ex)
                    {
                        MessageBox.Show(Language.Translate("IncorrectProxy") + "\t\n\n" +
                            Language.Translate("ErrorText") + ": " + Ex.Message + "\t",
                            Language.Translate("Warning"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                        // Storing mode 0 makes later reads of WebProxy return null without showing
                        // this message again; this call returns whatever user_proxy holds, which
                        // is null when the constructor failed.
                        ProxyMode = 0;
                    }
                    return user_proxy;
                default: // default:  IE Settings
                    // Any mode other than 0, 1 and 2 uses the system proxy directly, without the
                    // bypass check of mode 1.
                    return WebRequest.GetSystemWebProxy();;
            }
        }
        #endregion
        #region Settings - properties, Server section...
        public string DbServer
        {
            // Each database property uses the keys with the "2" suffix in multi-user mode and the
            // plain keys otherwise, so the two modes keep separate connection settings in one
            // file.
            get { return _iniFile.ReadString(IsUr03MultiUserMode ? "db_server2" : "db_server", "localhost"); }
            set { _iniFile.WriteString(IsUr03MultiUserMode ? "db_server2" : "db_server", value); }
        }

        public int DbPort
        {
            get
            {
                // A value outside 1..65535 falls back to 5432, the same default used for a missing
                // key.
                int dbPort = _iniFile.ReadInt(IsUr03MultiUserMode ? "db_port2" : "db_port", 5432);
                if (dbPort <= 0 || dbPort > 65535)
                    dbPort = 5432;
                return dbPort;
            }
            set { _iniFile.WriteInt(IsUr03MultiUserMode ? "db_port2" : "db_port", value); }
        }

        public string DbUser
        {
            get { return _iniFile.ReadString(IsUr03MultiUserMode ? "db_user2" : "db_user", "postgres"); }
            set { _iniFile.WriteString(IsUr03MultiUserMode ? "db_user2" : "db_user", value); }
        }

        public string DbPassword
        {
            // The default value differs by mode and is chosen by the same flag as the key name.
            get { return _iniFile.ReadSecureString(IsUr03MultiUserMode ? "db_pass2" : "db_pass", 
                IsUr03MultiUserMode ? String.Empty : "DB_PASSWORD_PLACEHOLDER"); }
            set { _iniFile.WriteSecureString(IsUr03MultiUserMode ? "db_pass2" : "db_pass", value); }
        }
        #endregion
        #region Settings - properties, Other...
        public int PelmeniaDeviceListUpdateTimeoutSec
        {
            set
            {
                // The setter updates the cached value and the file without a range check, so this
                // instance returns the new value as it was set.
                _pelmeniaDeviceListUpdateTimeoutSec = value;
                _iniFile.WriteInt("device_lists_update_timeout", _pelmeniaDeviceListUpdateTimeoutSec);
            }
            get
            {
                // -1 marks the value as not yet loaded, so the file is read once per instance. A
                // stored value outside 5..3600, such as 2, becomes 8.
                if (_pelmeniaDeviceListUpdateTimeoutSec == -1)
                {
                    _pelmeniaDeviceListUpdateTimeoutSec = _iniFile.ReadInt("device_lists_update_timeout", 8);
                    if (_pelmeniaDeviceListUpdateTimeoutSec > 3600 || _pelmeniaDeviceListUpdateTimeoutSec < 5)
                    {
                        _pelmeniaDeviceListUpdateTimeoutSec = 8;   // DEFAULT
                    }
                }
                return _pelmeniaDeviceListUpdateTimeoutSec;
            }
        }
        private int _pelmeniaDeviceListUpdateTimeoutSec = -1;

        public Uri UpdateURI
        {
            get 
            {
                // A slash is added next because a relative name resolved against a base ending in
                // /upd replaces upd, while a base ending in /upd/ appends the name after it.
                string uri_string = _iniFile.ReadString("update_url", Headers.DefaultUpdateURI.AbsoluteUri);

                //если в конце адреса не стоит слеш добавляем
                if (!uri_string.EndsWith("/", StringComparison.InvariantCultureIgnoreCase))
                    uri_string += "/";

                // An address that doesn't parse as absolute, such as a bare relative path, falls
                // back to the default; an address equal to the default reuses the default
                // instance.
                Uri uri;
                //если адрес в настройках указан правильно
                //то возвращаем его, иначе - возвращаем адрес по-умолчанию
                //если в настройках указан дефолтный адрес, то просто возвращаем его
                if (uri_string == Headers.DefaultUpdateURI.AbsoluteUri)
                    uri = Headers.DefaultUpdateURI;
                else if (Uri.TryCreate(uri_string, UriKind.Absolute, out uri) == false)
                    uri = Headers.DefaultUpdateURI;

                return uri;
            }
            set
            {
                // The setter stores AbsoluteUri without the slash check; the getter adds the slash
                // when reading.
                _iniFile.WriteString("update_url", value.AbsoluteUri);
            }
        }

        public float TrackTension
        {
            get
            {
                // The double from the file is narrowed to float, and values outside 0..1 fall back
                // to 0.30.
                float tension = (float)_iniFile.ReadDouble("global_track_tension", 0.30);
                if (tension > 1.0f || tension < 0.0f)
                    tension = 0.30f;
                return tension;
            }
            set { _iniFile.WriteDouble("global_track_tension", value); }
        }

        public int MaxPointsInTrack
        {
            get
            {
                // The accepted range is 1000..100000; anything else becomes 20000.
                int max = _iniFile.ReadInt("max_points_in_track", 20000);
                if (max > 100000 || max < 1000)
                    max = 20000;
                return max;
            }
            set { _iniFile.WriteInt("max_points_in_track", value); }
        }

        public bool Antialiasing
        {
            get { return _iniFile.ReadBool("gfx_anti_aliasing", true); }
            set { _iniFile.WriteBool("gfx_anti_aliasing", value); }
        }

        public int ZoomLevelOnTrackChange
        {
            get
            {
                // Zoom levels are limited to 0..17 here and in the two properties below, each with
                // its own default.
                int zoom = _iniFile.ReadInt("zoom_level_on_track_change", 10);
                if (zoom > 17 || zoom < 0)
                    zoom = 10;
                return zoom;
            }
            set { _iniFile.WriteInt("zoom_level_on_track_change", value); }
        }

        public int TrackDirectionMinZoomLevel
        {
            get
            {
                int zoom = _iniFile.ReadInt("track_direction_min_zoom_level", 11);
                if (zoom > 17 || zoom < 0)
                    zoom = 11;
                return zoom;
            }
            set { _iniFile.WriteInt("track_direction_min_zoom_level", value); }
        }

        public int TrackViewMinZoomLevel
        {
            get
            {
                int zoom = _iniFile.ReadInt("track_view_min_zoom_level", 5);
                if (zoom > 17 || zoom < 0)
                    zoom = 5;
                return zoom;
            }
            set { _iniFile.WriteInt("track_view_min_zoom_level", value); }
        }

        /// <summary>
        /// PELMENIA.Admin utility running in admin mode?
        /// </summary>
        public bool IsAdministrativeMode
        {
            // The value comes from the static flags, so every Settings instance reports the same
            // value for the life of the process.
            get { return _administrativeMode; }
        }
        private static bool _administrativeMode;

        /// <summary>
        /// PELMENIA.Admin utility working with ur03 database in multi-user mode?
        /// AND
        /// PELMENIA.Main utility running in server mode?
        /// </summary>
        public bool IsUr03MultiUserMode
        {
            get { return _ur03MultiUserMode; }
        }
        private static bool _ur03MultiUserMode;
        /// <summary>
        /// Server mode for both utilities: Admin and Main
        /// </summary>
        public bool IsDbMgrMode
        {
            get { return _dbMgrMode; }
        }
        private static bool _dbMgrMode;

        static Settings()
        {
            // The static constructor runs before the type is first used and reads the command line
            // once. "db-mgr" implies multi-user mode, so "-db-mgr" alone turns on both IsDbMgrMode
            // and IsUr03MultiUserMode.
            _administrativeMode = Util.IsCmdArgumentExist("admin");
            _dbMgrMode = Util.IsCmdArgumentExist("db-mgr");
            _ur03MultiUserMode = _dbMgrMode || Util.IsCmdArgumentExist("multi-user");
        }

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

        public TimeSpan MaxTrackTimeDelta
        {
            get
            {
                var maxTimeDeltaDays = _iniFile.ReadInt("max_track_time_delta", 7);
                // Stored as whole days; a stored 0 or 31 reads back as 7.
                TimeSpan maxTimeDelta = new TimeSpan(maxTimeDeltaDays, 0, 0, 0);
                if ((maxTimeDelta.Days > 30) || (maxTimeDelta.Days < 1))
                    maxTimeDelta = new TimeSpan(7, 0, 0, 0);
                return maxTimeDelta;
            }
            // Only the Days component is stored, so 36 hours is saved as 1 day.
            set { _iniFile.WriteInt("max_track_time_delta", value.Days); }
        }
        #region Report settings...
        #region Common Report Settings
        public int ReportParkingRadius
        {
            get {
                int report_parking_radius = _iniFile.ReadInt("report_parking_radius", 100);
                // The accepted range is 10..500; anything else becomes 100.
                if (report_parking_radius < 10 || report_parking_radius > 500)
                    report_parking_radius = 100;
                return report_parking_radius;
            }
            set { _iniFile.WriteInt("report_parking_radius", value); }
        }

        public int ReportParkingTime
        {
            get
            {
                int report_parking_time = _iniFile.ReadInt("report_parking_time", 10);
                // The accepted range is 1 to 24*60, which is 1440; anything else becomes 10.
                // ReportNoSatellitesTime uses the same bounds.
                if (report_parking_time < 1 || report_parking_time > 24 * 60)
                    report_parking_time = 10;
                return report_parking_time;
            }
            set { _iniFile.WriteInt("report_parking_time", value); }
        }

        public int ReportNoSatellitesTime
        {
            get
            {
                int time = _iniFile.ReadInt("report_no_satellites_time", 10);
                if (time < 1 || time > 24 * 60) time = 10;
                return time;
            }
            set { _iniFile.WriteInt("report_no_satellites_time", value); }
        }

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
                int report_interpolation_steps = _iniFile.ReadInt("report_interpolation_steps", 20);
                // The accepted range is 2..60; anything else becomes 20.
                if (report_interpolation_steps < 2 || report_interpolation_steps > 60)
                    report_interpolation_steps = 20;
                return report_interpolation_steps;
            }
            set { _iniFile.WriteInt("report_interpolation_steps", value); }
        }
        #endregion
        #endregion

        public int RealTimeTrackMaxPointCount
        {
            get
            {
                // A missing key gives 5, while a stored value outside 0..100 gives 10.
                int track_max_point_count = _iniFile.ReadInt("real_time_track_max_point_count", 5);
                if (track_max_point_count < 0 || track_max_point_count > 100)
                    track_max_point_count = 10;
                return track_max_point_count;
            }
            set { _iniFile.WriteInt("real_time_track_max_point_count", value); }
        }

        public bool RealTimeTrackShowTailLine
        {
            get{ return _iniFile.ReadBool("real_time_track_show_tail_line", false); }
            set{ _iniFile.WriteBool("real_time_track_show_tail_line", value);}
        }

        public bool AlwaysShowTracksServerDialog
        {
            get { return _iniFile.ReadBool("always_show_tracks_server_dialog", false); }
            set { _iniFile.WriteBool("always_show_tracks_server_dialog", value); }
        }

        public bool AlwaysRemovedJitter
        {
            get {
                // An absent key yields true before ReadBool is called, so the false passed to
                // ReadBool is not the default for a missing key.
                if (_iniFile.IsKey("always_removed_jitter") == false)
                    return true;
                return _iniFile.ReadBool("always_removed_jitter", false); 
            }
            set { _iniFile.WriteBool("always_removed_jitter", value); }
        }

        public bool AlwaysChangeColorCarWhenChangeSensor
        {
            get { return _iniFile.ReadBool("always_change_color_car_when_change_sensor", false); }
            set { _iniFile.WriteBool("always_change_color_car_when_change_sensor", value); }
        }

        public int ChangedColorCar
        {
            get { 
                System.Drawing.SolidBrush d = new System.Drawing.SolidBrush( System.Drawing.Color.DarkRed );
                // The default is DarkRed as an ARGB integer from Color.ToArgb, the same int form
                // in which the value is stored.
                return _iniFile.ReadInt("changed_color_car", d.Color.ToArgb()); 
            }
            set { _iniFile.WriteInt("changed_color_car", value); }
        }
        #endregion
        #endregion
    }
}
