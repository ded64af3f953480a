/*
 * Application entry point: applies the interface culture, then either runs the database manager or
 * starts the map client as a single instance coordinated through a named ipc channel. A second
 * launch forwards its command to the running instance and exits: 'quit' asks it to close, a 'j'
 * argument with coordinates asks it to show a point, and anything else brings it to the
 * foreground. The first instance registers IPCSignalCallback, shows the splash form and runs
 * MainForm. Unhandled exceptions are logged to the error file, and database errors on the GUI
 * thread send the user to the server options.
 */
namespace PELMENIA
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Reflection;
    using System.Text;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using InterprocessCommunication;
    using Npgsql;

    internal static class Program
    {
        /// <summary>
        /// Set only while MainForm runs; IPCSignalCallback checks it for null before use.
        /// </summary>
        public static MainForm MF;
        /// <summary>
        /// Actions queued for later start-up; the 'j' path adds DelayShowIPCPoint when no other
        /// instance exists.
        /// </summary>
        public static List<StartUpFuncDelegate> StartUpList; 
        /// <summary>
        /// Coordinates and zoom parsed from the command line, kept for DelayShowIPCPoint.
        /// </summary>
        private static signal_gps_data m_gps_data;
        public static System.Timers.Timer DeviceListTimer;
        
        [STAThread]
        private static void Main()
        {
            // Culture comes from the saved interface language and is applied before any translated
            // text below is built.
            Application.CurrentCulture = OptForm.Settings.LanguageInterface;
            Thread.CurrentThread.CurrentCulture = OptForm.Settings.LanguageInterface;
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            Headers.CommonAppDataDirName = Language.Translate("PelmeniaGpsClient");
            Headers.ProductNameAndShortVersion = string.Format("{0} {1}", Headers.ProductName, Headers.AppVersion.ToString(Language.Translate("AssemblyVersion")));

            // Database manager mode takes its own entry and returns before any handlers, ipc or
            // main form are set up.
            if (OptForm.Settings.IsDbMgrMode)
            {
                DbMgr.Program.DbMgrMain();
                return;
            }

            Application.ThreadException += GUIThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // ловим исключения в GUI потоке
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // Required libraries load before the ipc object is created; a failure throws with the
            // library name.
            LoadUsedAssemblies();
            StartUpList = new List<StartUpFuncDelegate>();
            m_gps_data = new signal_gps_data();
            DeviceListTimer = new System.Timers.Timer();
            var ipc = new ipc(GlobalEventName);

            // With 'quit', a running instance is told to exit, and the call waits with a 10000
            // timeout for its channel to close; this process never opens a window.
            if (Util.IsCmdArgumentExist("quit"))
            {
                if (ipc.instance_exist())
                {
                    ipc.instance_connect();
                    ipc.send_signal(ipc_signals.gnc_quit);
                    ipc.wait_for_exist_ipc_close(10000);
                    ipc.free();
                }

                return;
            }

            string[] args = Environment.GetCommandLineArgs();

            // Expects 'j' in either case, then latitude, longitude and zoom, e.g. j 10.5 20.25 12.
            // These are parsed with the invariant culture, so a point is the decimal separator,
            // and any bad value ends the process silently.
            if (args.Length > 4 && !string.IsNullOrEmpty(args[1]) && char.ToLower(args[1][0]) == 'j')
            {
                try
                {
                    m_gps_data.lat = double.Parse(args[2], CultureInfo.InvariantCulture);
                    m_gps_data.lon = double.Parse(args[3], CultureInfo.InvariantCulture);
                    m_gps_data.zoom = ushort.Parse(args[4], CultureInfo.InvariantCulture);
                }
                catch
                {
                    return;
                }

                // A running instance shows the point itself; otherwise this instance shows it once
                // started.
                if (ipc.instance_exist())
                {
                    ipc.instance_connect();
                    ipc.send_signal(ipc_signals.gnc_show_point, m_gps_data);
                    ipc.free();
                    return;
                }
                StartUpList.Add(DelayShowIPCPoint);
            }

            // Any other launch only brings the running window forward.
            if (ipc.instance_exist())
            {
                ipc.instance_connect();
                ipc.send_signal(ipc_signals.gnc_foreground);
                ipc.free();
                return;
            }

            // From here this process owns the channel and receives signals in IPCSignalCallback.
            ipc.instance_create(IPCSignalCallback);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            StartUpForm.ShowForm(true, Language.Translate("DownloadApplicationLibraries"), string.Format("{0}\n{1}", Headers.ProductNameAndVersion, Headers.ProductCopyright));
            MF = new MainForm();
            StartUpForm.SetOwner(MF);
            Application.Run(MF);
            // Cleared after the message loop ends, so later ipc callbacks skip the form; the
            // channel is released after that.
            MF = null;
            ipc.free();
        }

        private static string GlobalEventName
        {
            get
            {
                // Shared channel name that every instance uses to find the running one.
                return "GNC_F431CB67ED314752B5B9E2B98891BFB4";
            }
        }

        private static void LoadUsedAssemblies()
        {
            List<string> assemblies_list = new List<string>();
            assemblies_list.Add("ipc.dll");
            assemblies_list.Add("ifgpsd.dll");

            foreach (var assembly in assemblies_list)
            {
                LoadAssembly(assembly);
            }
        }

        public static void LoadAssembly(string assembly_name)
        {
            try
            {
                // Libraries are loaded from the executable's folder.
                Assembly.LoadFile(Path.Combine(Headers.ExeDir, assembly_name));
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("{0} \"{1}\"\t\n", Language.Translate("ErrorLoadingLibrary"), assembly_name), e);
            }
        }

        // вывод исключения в лог файл
        public static void LogError(string err_header, Exception e, bool showErrDialog)
        {
            // Appends to the log with a timestamp; the file is closed before any dialog appears.
            using (var stm = new StreamWriter(Headers.ErrorLogFileName, true, Encoding.Default))
            {
                stm.WriteLine(string.Format("[{0}]: {1}\r\n", DateTime.Now.ToString("dd MMMM yyyy, HH:mm:ss"), err_header));
                stm.WriteLine(e.ToString());
                stm.WriteLine("\r\n\r\n");
            }

            if (!showErrDialog) return;
            DialogResult result = MessageBox.Show(string.Format(Language.Translate("UnexpectedError_InformationStoredInFile_Terminate"),
                Path.GetFileName(Headers.ErrorLogFileName), e.ToString()), err_header, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
            // Answering Yes ends the application; No lets it continue.
            if (result == DialogResult.Yes) Application.Exit();
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The device timer is stopped first; it may still be null if the failure happens
            // before Main creates it.
            if (DeviceListTimer != null) DeviceListTimer.Enabled = false;
            LogError("*** Unhandled Exception ***", (Exception)e.ExceptionObject, true);
        }

        // исключения в потоке GUI
        public static void GUIThreadException(object sender, ThreadExceptionEventArgs t)
        {
            // CommonDbException and Npgsql errors both derive from DbException and take this path.
            if (t.Exception is DbException) // если ошибка при работе с сервером БД - выводим соответствующее сообщение
            {
                DeviceListTimer.Enabled = false;
                StartUpForm.ShowForm(false);
                dbErrorMessage(t.Exception);
                OptForm.ShowForm(OptForm.OptionTabIndex.TAB_TRACKS_SERVER, true);
            }
            else
                LogError("*** GUI Thread Exception ***", t.Exception, true); // вывод других исключений в лог файл
        }

        private static void IPCSignalCallback(ipc_signals signal, signal_gps_data gps_data)
        {
            switch (signal)
            {
                case ipc_signals.gnc_foreground:
                    // Activation is skipped until the main window handle exists.
                    if (MF != null && MF.IsHandleCreated)
                    {
                        MF.TSActivate();
                    }
                    break;
                case ipc_signals.gnc_quit:
                    Application.Exit();
                    break;
                case ipc_signals.gnc_show_point:
                    // Selects the point, applies the zoom, then centres the map on it and
                    // activates the window.
                    if (gps_data != null && MF != null)
                    {
                        TrackHelper.SetIPCSelectedPoint(gps_data.lat, gps_data.lon);
                        MF.Map.Zoom = gps_data.zoom;
                        MF.Map.JumpToLatLon(gps_data.lat, gps_data.lon, true);
                        MF.TSActivate();
                    }
                    break;
            }
        }

        private static void DelayShowIPCPoint()
        {
            // Replays the command-line point through the same handler used for ipc signals.
            IPCSignalCallback(ipc_signals.gnc_show_point, m_gps_data);        
        }

        // вывод ошибок при работе с сервером БД
        public static void dbErrorMessage(Exception e)
        {
            string message = string.Empty;
            var error = e as PostgresException;
            if (error != null)
            {
                // SQLSTATE class 28 is invalid authorization, reported as a bad user name or
                // password; other codes add no extra text.
                if (error.SqlState.StartsWith("28")) message = Language.Translate("NotValidUserNameAndPassword");
            }

            // Logged without its own dialog, since the message box below reports the error.
            LogError("*** DB Exception ***", e, false);

            MF.TSMessageBox(string.Format("{0}. {1}\t\n\n{2}: {3}\t",
                Language.Translate("ErrorCommunicationWithRouteServer"), message, Language.Translate("ErrorText"), e.Message),
                Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // вывод информации о некорректных данных при построении маршрута
        public static void incorrectPointsMessage(uint ptCount)
        {
            // Counts of 5 or fewer are not reported.
            if (ptCount <= 5) return;
            MessageBox.Show(string.Format(Language.Translate("RouteInvalidDataSequence") + ".\t\n\n" +
                Language.Translate("PossibleHardwareError") + ".\t", ptCount), Language.Translate("Warning"),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
