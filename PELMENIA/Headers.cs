/*
 * Holds the application's static shared state. It keeps translated product strings and date
 * formats, reads the map source from the INI settings once, and builds per-user and shared data
 * directories, creating them on demand. It also drives an alarm. SetAlarmState records the wanted
 * state and wakes one background thread, which plays a WAV or beeps about every 8 seconds while
 * the alarm is on and exits on Shutdown. Settings come from OptForm.Settings and the INIFile
 * field, which is created during type initialization from INIFileName.
 */
using System;
using System.IO;
using System.Media;
using System.Threading;
using INIFiles;
using WinAPI;
using drarorio;
using garvedex;

namespace PELMENIA
{
  internal static class Headers
  {
    #region Product Info Constants
    public const string ProductNameEn = "PELMENIA GPS Client";
    public const string ProductCompanyEn = "TORDEZO Security Systems";
    public const string ProductCopyrightEn = "© 2009-2013 " + ProductCompanyEn;
    #endregion Product Info Constants

    /// <summary>
    /// Translated once at type initialization, so later language changes do not reach these fields.
    /// </summary>
    public static readonly string ProductName = Language.Translate(ProductNameEn);
    public static readonly string ProductCompany = Language.Translate(ProductCompanyEn);
    public static readonly string ProductCopyright = "© 2009-2013 " + Language.Translate(ProductCompanyEn);

    public static Uri DefaultUpdateURI = new Uri("ftp://ftp.vendor.example/pelmenia/");
    public const string VersionFileURIString = "gps_client_update2.ver";

    public static string CommonAppDataDirName = Language.Translate(@"PelmeniaGpsClient");
    #region Date and Time
    public const string DefaultDateTimeFormat = "dd MMMM yyyy, HH:mm:ss";
    public const string ShortDateTimeFormat = "dd.MM.yyyy HH:mm:ss";
    public const string FileDateTimeLongFormat = "dd MMMM yyyy HH.mm.ss";
    public const string FileDateTimeShortFormat = "dd.MM.yyyy_HH.mm.ss";
    public const string ShortTimeFormat = "HH:mm:ss";
    public const string HMDateTimeFormat = "dd.MM.yyyy HH:mm";
    public const string HMTimeFormat = "HH:mm";
    #endregion Date and Time

    #region Map Constants
    public const string MapLayersVersionG = "m@162000000";
    public const string MapLayersVersionY = "2.21.0";
    #endregion Map Constants

    public static readonly SimpleVersion AppVersion = SimpleVersion.GetCurrentAssemblyVersion();
    public static readonly string ProductNameAndVersion = string.Format("{0} {1}", ProductName, AppVersion);
    /// <summary>
    /// Version text uses a format read from the translation key "AssemblyVersion".
    /// </summary>
    public static string ProductNameAndShortVersion = string.Format("{0} {1}", ProductName, AppVersion.ToString(Language.Translate("AssemblyVersion")));

    #region Alarm
    private static SoundPlayer _sndPlayer = null;
    /// <summary>
    /// Created here but started only by AlarmInit. Being a background thread, it does not keep the
    /// process alive.
    /// </summary>
    private static Thread _alarmThread = new Thread(AlarmThread);
    /// <summary>
    /// Auto-reset, so each Set wakes the alarm thread once, cutting its 8-second wait short.
    /// </summary>
    private static AutoResetEvent _alarmEvent = new AutoResetEvent(false);
    private static AlarmState _alarmState = AlarmState.AlarmOff;

    public enum AlarmState
    {
      AlarmOn,
      AlarmOff,
      Shutdown,
    }

    public static MapSource MapNetSource
    {
      get
      {
        if (MapSource.None == _mapNetSource)
        {
          int i = INIFile.ReadInt("map_source", 1);
          // Only values 1 to 4 are accepted. A stored 0 or 7 falls back to Source0. The result is
          // cached, with None as the "not read yet" sentinel.
          _mapNetSource = (0 < i) && (i <= 4) ? (MapSource)i : _defaultMapNetSource;
        }
        return _mapNetSource;
      }
    } //MapNetSource
    private const MapSource _defaultMapNetSource = MapSource.Source0;
    private static MapSource _mapNetSource = MapSource.None;

    private static void AlarmInit()
    {
      // A loaded player means the thread is already running. The thread state check below keeps it
      // from being started a second time, which Thread.Start would reject.
      if (null != _sndPlayer)
      {
        return;
      }
      // With no wave output devices, no player is created.
      if (0 == winmm.waveOutGetNumDevs())
      {
        _sndPlayer = null;
        return;
      }
      try
      {
        // The WAV is loaded from the executable's folder with a 5-second timeout.
        _sndPlayer = new SoundPlayer(Path.Combine(ExeDir, @"alarm.wav"));
        _sndPlayer.LoadTimeout = 5000;
        _sndPlayer.Load();
      }
      catch
      {
        // A missing or unreadable file leaves the player null. The thread still starts and
        // PlayAlarmSound beeps instead, and the next AlarmInit tries loading again.
        _sndPlayer = null;
      }
      if (ThreadState.Unstarted == _alarmThread.ThreadState)
      {
        _alarmThread.IsBackground = true;
        _alarmThread.Start();
      }
    } //AlarmInit

    public static void SetAlarmState(AlarmState alarmState)
    {
      // With alarm sound disabled in settings, every request except Shutdown becomes AlarmOff.
      if ((alarmState != AlarmState.Shutdown) && (!OptForm.Settings.IsPlayAlarmSound))
      {
        alarmState = AlarmState.AlarmOff;
      }

      // Repeating the current state does nothing, so AlarmInit and the wake-up run only on
      // transitions.
      if (_alarmState != alarmState)
      {
        switch (alarmState)
        {
          case AlarmState.AlarmOn:
            AlarmInit();
            break;
          case AlarmState.AlarmOff:
            break;
          case AlarmState.Shutdown:
          default:
            break;
        }
        _alarmState = alarmState;
        // The state is stored before the signal so the woken thread reads the new value.
        _alarmEvent.Set();
      }
    } //SetAlarmState

    private static void AlarmThread()
    {
      while (true)
      {
        // The timeout makes the alarm repeat about every 8 seconds while AlarmOn, and a Set makes
        // the reaction to changes immediate.
        _alarmEvent.WaitOne(8000);
        switch (_alarmState)
        {
          case AlarmState.AlarmOn:
            PlayAlarmSound();
            break;
          case AlarmState.AlarmOff:
            break;
          case AlarmState.Shutdown:
            return;
          default:
            break;
        }
      }
      //while
    } //AlarmThread

    private static void PlayAlarmSound()
    {
      // The beep (700 Hz, 300 ms) is used when chosen in settings or when no WAV is loaded.
      if (OptForm.Settings.IsUseSystemSpeakerForAlarm || (null == _sndPlayer))
      {
        kernel32.Beep(700, 300);
      }
      else
      {
        _sndPlayer.Play();
      }
    } //PlayAlarmSound

    #endregion Alarm

    #region Paths

    public static string ExeDir
    {
      get
      {
        return AppDomain.CurrentDomain.BaseDirectory; 
      }
    }

    private static string AppDataDir
    {
      get
      {
        String oldAppDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ОРМА GPS Клиент");
        String appDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductCompanyEn);
        // When the company folder is missing, it is created. The folder named by oldAppDataDir, if
        // present, is moved with its contents into the product subfolder; otherwise that subfolder
        // is created empty.
        if (!Directory.Exists(appDataDir))
        {
          Directory.CreateDirectory(appDataDir);
          appDataDir = Path.Combine(appDataDir, ProductNameEn);
          if (Directory.Exists(oldAppDataDir))
            Directory.Move(oldAppDataDir, appDataDir);
          else
            Directory.CreateDirectory(appDataDir);
        }
        else
        {
          // CreateDirectory does nothing when the folder exists, so this only ensures the product
          // subfolder.
          appDataDir = Path.Combine(appDataDir, ProductNameEn);
          Directory.CreateDirectory(appDataDir);
        }
        return appDataDir;
      }
    }

    private static string CommonAppDataDir
    {
      get
      {
        string res = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CommonAppDataDirName);
        if (!Directory.Exists(res))
        {
          Directory.CreateDirectory(res);
        }
        return res;
      }
    }

    #region some internal vars
    /// <summary>
    /// Static initializers run in text order, so this line runs AppDataDir's folder creation during
    /// type initialization. MapNetSource and the other settings members rely on this field.
    /// </summary>
    public static readonly INIFile INIFile = new INIFile(INIFileName, "common_settings");
    #endregion some internal vars

    private static string _mapsDir = null;
    public static string MapsDir
    {
      get
      {
        // Computed and created once, then cached for the life of the process.
        if (null == _mapsDir)
        {
          switch(MapNetSource)
          {
            case MapSource.None:
              throw new NotSupportedException("MapNetSource = MapSource.None"); 
            case MapSource.Source0:
              _mapsDir = Path.Combine(CommonAppDataDir, "maps");
              break;
            default:
              // A non-Source0 source uses the name "mapsA" plus its value minus one, so a source
              // value of 3 gives "mapsA2".
              _mapsDir = Path.Combine(CommonAppDataDir, string.Format("mapsA{0}", (int)MapNetSource - 1));
              break;
          }
          if (!Directory.Exists(_mapsDir))
          {
            Directory.CreateDirectory(_mapsDir);
          }
          // Creates subfolders "00" through "23" under the maps folder.
          for (int i = 0; i < 24; ++i)
          {
            string checkDir = string.Format(@"{0}\{1:d2}", _mapsDir, i);
            if (!Directory.Exists(checkDir))
            {
              Directory.CreateDirectory(checkDir);
            }
          }
        }
        return _mapsDir;
      }
    } //MapsDir

    public static string UpdatesDir
    { 
      get
      {
        String res = INIFile.ReadString("updates_dir", "updates");
        // Writing the value back stores the default in the INI file on first use.
        INIFile.WriteString("updates_dir", res);
        // A relative setting is resolved under the shared data folder.
        res = Path.IsPathRooted(res) ? res : Path.Combine(CommonAppDataDir, res);
        if (!Directory.Exists(res))
        {
          Directory.CreateDirectory(res);
        }
        return res; 
      }
    } //UpdatesDir

    public static string INIFileName
    {
      get
      {
        String exeName = "zaltedor";
        // ChangeExtension adds ".ini" to the fixed base name, in the per-user data folder.
        return Path.Combine(AppDataDir, Path.ChangeExtension(exeName, ".ini"));
      }
    } //INIFileName

    public static string MapZonesFileName
    {
      get
      {
        return Path.Combine(AppDataDir, @"map_zones.bin");
      }
    } //MapZonesFileName

    public static string ErrorLogFileName
    {
      get
      {
        return Path.Combine(AppDataDir, @"error.log");
      }
    } //ErrorLogFileName

    public static string DBServerListFileName
    {
      get
      {
        return Path.Combine(AppDataDir, @"server.lst");
      }
    } //DBServerListFileName

    public static string LastSaveOpenDir
    {
      get
      {
        // Defaults to the user's Personal folder until a value is saved.
        return INIFile.ReadString("last_dir", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
      }
      set
      {
        INIFile.WriteString("last_dir", value);
      }
    } //LastSaveOpenDir

    #endregion Paths

    #region Administrative Mode

    /// <summary>
    /// Проверить, возможно ли выполнение действия в контексте выстпвленного режима.
    /// </summary>
    /// <param name="with_message">Нужно ли показывать сообщение об отказе.</param>
    /// <returns>Возможно ли выполнение действия.</returns>
    public static bool CheckAdminMode(bool with_message)
    {
      // The warning is shown only when a message is requested and admin mode is off. The result is
      // the setting either way.
      if (with_message && !OptForm.Settings.IsAdministrativeMode)
      {
        System.Windows.Forms.MessageBox.Show(
          Language.Translate(@"RequestedActionAvailableOnlyAdminMode"),
          Language.Translate(@"Warning"),
          System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
      }
      return OptForm.Settings.IsAdministrativeMode;
    } //CheckAdminMode

    #endregion Administrative Mode

  } //Headers
} //PELMENIA
