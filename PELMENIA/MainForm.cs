/*
 * Hosts the main window, which keeps the map and the device lists in step with the databases and
 * the saved settings. MainForm_Load runs startup in a fixed order: it loads the INI settings,
 * restores the splitters, wires the events, runs the startup delegates and checks for updates. It
 * then calls DbReinit, which decides whether the form is enabled directly or the tracks-server
 * options page opens. deviceListsUpdate refreshes the device lists and moves itself onto the UI
 * thread when the shared timer or a database callback calls it from another thread. Map mouse
 * handlers branch on MapMouseMode, and PreFilterMessage intercepts wheel messages to zoom around
 * the cursor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading;
using Npgsql;



namespace PELMENIA
{
	public partial class MainForm : Form, IMessageFilter
	{
        /// <summary>
        /// Modes the map mouse handlers switch on; in this form the Down, Move and Up handlers act
        /// only on DEFAULT, ZONE_EDIT and MAP_MOVE, so the other values fall through every switch
        /// with no effect.
        /// </summary>
        public enum MAP_MOUSE_MODE {DEFAULT, ZONE_EDIT, MAP_MOVE, MAP_MOVE_EDIT_ZONE, ZONE_EDIT_BEFORE_INSERT};

        /// <summary>
        /// Assigning the current mode again returns early, so LastMapMouseMode always holds the
        /// mode before the last real change; MouseUp after a drag uses it to go back, e.g.
        /// ZONE_EDIT -&gt; MAP_MOVE -&gt; ZONE_EDIT.
        /// </summary>
        public MAP_MOUSE_MODE MapMouseMode
        {
            get { return _mapMouseMode; }
            set
            {
                if (_mapMouseMode == value) return;
                LastMapMouseMode = _mapMouseMode;
                _mapMouseMode = value;
            }
        }
        /// <summary>
        /// Cursor shown while the map is being dragged, built once from a resource byte array;
        /// MouseUp puts the default cursor back.
        /// </summary>
        private Cursor mapMoveCursor = new Cursor(new MemoryStream(PELMENIA.Properties.Resources.move_cursor));

        private Point _zoneEditStartPoint = Point.Empty;
        /// <summary>
        /// Readonly, so it can only be given its translated caption in the constructor.
        /// </summary>
        private readonly string _clearZoneMessageCaption = string.Empty;

        private int ur02_multilist_position_previous = -1;
        private int ur03_multilist_position_previous = -1;

        private Point m_start_location = Point.Empty;
        private float _configurationTrackWidthSave = GMap.trackWidthDefault;

        internal GMap Map;
        /// <summary>
        /// Last bounds seen in the Normal window state, plus a state flag where 0 means normal and
        /// 1 means maximized; MainForm_Move_Resize keeps it current and SaveSettings writes it out.
        /// </summary>
        private WindowState _windowState;
        private MAP_MOUSE_MODE _mapMouseMode;
        /// <summary>
        /// Previous mouse mode, written only by the MapMouseMode setter.
        /// </summary>
        private MAP_MOUSE_MODE LastMapMouseMode;
        /// <summary>
        /// Backing field of CoordFormat, always kept in the range 0..2 by its setter.
        /// </summary>
        private int m_coord_fmt;
        /// <summary>
        /// Designer heights of the during-route panels, captured before settings are loaded;
        /// SaveSettings treats any other height as meaning the panel is shown.
        /// </summary>
        private int ur02DisplayDuringRouteHeight;
        private int ur03DisplayDuringRouteHeight;
        private bool ur_mulitlist_actual;

		public MainForm()
		{
            StartUpForm.SetMessage(Language.Translate("InitializeUserInterface"));

			InitializeComponent();

            UpdateMainTitle();

			// The form stays disabled until MainFormEnable, so the user cannot act while databases
			// are still connecting.
			this.Enabled = false;

            Icon = PELMENIA.Properties.Resources.Camion;

            _clearZoneMessageCaption = Language.Translate("CleaningZone");

            // Registers PreFilterMessage for the whole application, so wheel messages are seen
            // before the control under the cursor gets them.
            Application.AddMessageFilter(this);

            // Map must exist before the zone helper, which is constructed with it.
            Map = new GMap(this, MapPictureBox);

            GlobalZoneHelper.zoneHelper = new ZoneHelper(zoneListView, this.Map);
            // Zone helper events drive the zone edit controls; NotifyAllZoneEditModeEvent in
            // MainForm_Load fires them once to set the initial state.
            GlobalZoneHelper.zoneHelper.ZoneEditModeEvent += new ZoneEditModeEventHandler(zoneHelper_ZoneEditModeEvent);
            GlobalZoneHelper.zoneHelper.AddNewOrDeletePointEnableEvent += new ZoneEditModeEventHandler(zoneHelper_AddNewOrDeletePointEnableEvent);

            editFuelCalTableMenuItem.Visible = OptForm.Settings.IsAdministrativeMode;

            // Must run before LoadSettings can open the panels, otherwise the saved-open test in
            // SaveSettings would compare against an already changed height.
            ur02DisplayDuringRouteHeight = ur02DisplayDuringRoute.Height;
            ur03DisplayDuringRouteHeight = ur03DisplayDuringRoute.Height;
		}

        /// <summary>
        /// Builds the title from the product name plus optional suffixes; with both modes on it
        /// reads "&lt;product&gt; &lt;MultiUser&gt; [&lt;Administration&gt;]", with both words
        /// translated.
        /// </summary>
        public void UpdateMainTitle()
        {
            Text = string.Format("{0}{1}{2}", Headers.ProductNameAndShortVersion,
                                             (OptForm.Settings.IsUr03MultiUserMode ? " " + Language.Translate("MultiUser") : string.Empty),
                                             (OptForm.Settings.IsAdministrativeMode ? " [" + Language.Translate("Administration") + "]" : string.Empty));
        }

		/// <summary>
		/// Every read has a default, so a missing INI file yields the designer size, a maximized
		/// window, the default zoom and the default centre.
		/// </summary>
		private void LoadSettings()
		{
            _windowState.x = Headers.INIFile.ReadInt("loc_x", 0);
            _windowState.y = Headers.INIFile.ReadInt("loc_y", 0);
            _windowState.width = Headers.INIFile.ReadInt("loc_w", Size.Width);
            _windowState.height = Headers.INIFile.ReadInt("loc_h", Size.Height);
            _windowState.state = Headers.INIFile.ReadInt("loc_s", 1);

            // An unknown stored state is reset to 0 (normal), so the next SaveSettings writes back
            // a valid value.
            switch (_windowState.state)
            {
                case 0:
                    WindowState = FormWindowState.Normal;
                    break;
                case 1:
                    WindowState = FormWindowState.Maximized;
                    break;
                default:
                    _windowState.state = 0;
                    WindowState = FormWindowState.Normal;
                    break;
            }

            int ZOOM;

            // The centre is set together with the zoom before Zoom itself is assigned; the default
            // coordinates are passed through MapUtil.Deg2Rad.
            ZOOM = Headers.INIFile.ReadInt("map_zoom", MapConst.DefaultMapZoom);
            Map.SetMapCenter(Headers.INIFile.ReadDouble("map_center_lat", MapUtil.Deg2Rad(55.755786)),
                             Headers.INIFile.ReadDouble("map_center_lon", MapUtil.Deg2Rad(37.614634)), ZOOM);
            Map.Zoom = ZOOM;

            TSLoadMapsFromNetwork = Headers.INIFile.ReadBool("map_load_from_network", true);

            // The CoordFormat setter clamps the value, so a corrupt entry such as 7 becomes 2.
            CoordFormat = Headers.INIFile.ReadInt("coord_fmt", 2);

            // Calling the click handlers with null arguments repeats the user's toggle, so a panel
            // saved as open is opened again.
            if (Headers.INIFile.ReadBool("ur02_display_during_route", false)) ur02ShowDisplayDuringRoute_Click(null, null);
            if (Headers.INIFile.ReadBool("ur03_display_during_route", false)) ur03ShowDisplayDuringRoute_Click(null, null);

            ConfigurationTrackVisible(false);

            foreach (ToolStripMenuItem menuItem in ViewMenuItem.DropDownItems)
            {
                // The INI key is the menu item's Name, so renaming an item in the designer drops
                // its saved state and the designer Checked value is used.
                bool defaultState = Headers.INIFile.ReadBool(menuItem.Name, menuItem.Checked);

                // позволяет ставить галочку даже если она не стояла во время дизайна формы
                if (!menuItem.Checked && !defaultState) menuItem.Checked = true;

                menuItem.Checked = defaultState;
            }

            // The point info template lives in the tooltip text and is saved back from there.
            SelectedPointInfo.ToolTipText = Headers.INIFile.ReadString("point_info_template", Language.Translate("PointInfoTemplate"));

            PELMENIA02LoadSettings();
            PELMENIA03LoadSettings();
        }

        /// <summary>
        /// Counterpart of LoadSettings; every key written here must match the name read there, or
        /// the value is lost on the next start.
        /// </summary>
        private void SaveSettings()
        {
            Headers.INIFile.WriteInt("map_zoom", Map.Zoom);

            // A NaN centre is not written; its keys are deleted so the next load falls back to the
            // default centre.
            if (!Map.WGS84MapCenter.IsNaN)
            {
                Headers.INIFile.WriteDouble("map_center_lat", Map.WGS84MapCenter.latitude);
                Headers.INIFile.WriteDouble("map_center_lon", Map.WGS84MapCenter.longitude);
            }
            else
            {
                Headers.INIFile.DeleteKey("map_center_lat");
                Headers.INIFile.DeleteKey("map_center_lon");
            }

            Headers.INIFile.WriteBool("map_load_from_network", Map.LoadMapsFromNetwork);

            Headers.INIFile.WriteInt("coord_fmt", CoordFormat);

            Headers.INIFile.WriteInt("loc_x", _windowState.x);
            Headers.INIFile.WriteInt("loc_y", _windowState.y);
            Headers.INIFile.WriteInt("loc_w", _windowState.width);
            Headers.INIFile.WriteInt("loc_h", _windowState.height);
            Headers.INIFile.WriteInt("loc_s", _windowState.state);
            // visible_tab is also written on every tab change; DbReinitUr02Ur03Mode reads it back
            // after the tabs are rebuilt.
            Headers.INIFile.WriteInt("visible_tab", MainTabControl.SelectedIndex);

            // Read back in MainForm_Load once the window has its saved size.
            Headers.INIFile.WriteInt("v_splitter_distance", VSplitContainer.SplitterDistance);
            Headers.INIFile.WriteInt("h_splitter_distance", HSplitContainer.SplitterDistance);

            // A panel counts as shown when its height differs from the one captured in the
            // constructor.
            Headers.INIFile.WriteBool("ur02_display_during_route", (ur02DisplayDuringRoute.Height != ur02DisplayDuringRouteHeight));
            Headers.INIFile.WriteBool("ur03_display_during_route", (ur03DisplayDuringRoute.Height != ur03DisplayDuringRouteHeight));

            foreach (ToolStripMenuItem m in ViewMenuItem.DropDownItems)
                Headers.INIFile.WriteBool(m.Name, m.Checked);

            Headers.INIFile.WriteString("point_info_template", SelectedPointInfo.ToolTipText);

            PELMENIA02SaveSettings();
            PELMENIA03SaveSettings();
        }

        /// <summary>
        /// The timer is not used in multi-user mode; there the lists are refreshed from database
        /// notifications through DbNotifyCallback.
        /// </summary>
        public void DeviceListTimerReinit()
        {
            if (OptForm.Settings.IsUr03MultiUserMode) return;

            // The timer is stopped while it is reconfigured and then set back to its earlier
            // Enabled state; the interval is in milliseconds, e.g. a 30 second setting gives
            // 30000.
            bool stateTimer = DeviceListTimerEnable(false);

            Program.DeviceListTimer.AutoReset = true;
            Program.DeviceListTimer.Interval = OptForm.Settings.PelmeniaDeviceListUpdateTimeoutSec*1000;
            Program.DeviceListTimer.Elapsed += DeviceListsUpdateTimerHandler;

            DeviceListTimerEnable(stateTimer);
        }

        /// <summary>Вызывается по истечению интервала таймера списка устройств.</summary>
        private void DeviceListsUpdateTimerHandler(object sender, System.Timers.ElapsedEventArgs e)
        {
            deviceListsUpdate(false);
        }

        /// <summary>
        /// Returns the previous Enabled value so callers can restore it later; in multi-user mode
        /// it changes nothing and returns false.
        /// </summary>
        public bool DeviceListTimerEnable(bool enable)
        {
            if (OptForm.Settings.IsUr03MultiUserMode) return false;

            bool val = Program.DeviceListTimer.Enabled;

            Program.DeviceListTimer.Enabled = enable;

            return val;
        }

		/// <summary>
		/// Startup sequence; each step depends on the ones before it, and the form stays disabled
		/// until MainFormEnable runs.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
            LoadSettings();

            // устанавливаем положение и размер окна, если файл настроек существует
            if (Headers.INIFile.INIFileExist)
            {
                Location = new Point(_windowState.x, _windowState.y);
                Size = new Size(_windowState.width, _windowState.height);
            }

            // A missing key gives -1, which fails the range check in set_splitter_distance, so the
            // designer distance is kept. Restored once the window has its saved size: the fixed
            // parameter panel would otherwise keep the width left at the designer size.
            set_splitter_distance(VSplitContainer, Headers.INIFile.ReadInt("v_splitter_distance", -1));
            set_splitter_distance(HSplitContainer, Headers.INIFile.ReadInt("h_splitter_distance", -1));

            // Move and Resize are hooked only after the saved bounds are applied, so restoring
            // them does not trigger MainForm_Move_Resize.
            Move += MainForm_Move_Resize;
            Resize += MainForm_Move_Resize;

            MapPictureBox.Resize += MapPictureBox_Resize;
            MapPictureBox.Paint += MapPictureBox_Paint;

            // Sizes the map to the picture box once the window has its final bounds.
            Map.UpdateMapWindowSize(true);

            UpdateCoordStatusBar(0, 0);

            TSProgressBarShow(false, null);

            ts_enable_clear_rule_button(false);

            GlobalZoneHelper.zoneHelper.NotifyAllZoneEditModeEvent();

            // Configures the timer here but leaves it off; it is started only after a successful
            // DbReinit.
            DeviceListTimerReinit();

            TrackHelper.OnTrackSetCallback += new TrackSetCallback(OnTrackSetCallback);

            PrevPointToolStripButton.Enabled = NextPointToolStripButton.Enabled = false;

            TrackHelper.OnChangedTrackPlayerState += new TrackHelper.onChangedTrackPlayerStateHandler(TrackHelper_OnChangedTrackPlayerState);
            // Starting in Stop sets the player controls through the state-change handler hooked
            // just above.
            TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
            trackPlayerSpeedComboBox.SelectedIndex = 1;

            foreach (StartUpFuncDelegate startUpFunc in Program.StartUpList)
                startUpFunc();

            StartUpForm.SetMessage(Language.Translate("CheckingForUpdates"));

            // If CheckUpdates returns true, the application exits before any database is
            // connected.
            if (Updater.CheckUpdates(true))
            {
                Application.Exit();
                return;
            }

            StartUpForm.SetMessage(Language.Translate("ConnectingToServerRoutes"));

            // With AlwaysShowTracksServerDialog set, short-circuit evaluation skips DbReinit here;
            // in both branches the form is enabled before the options dialog opens on the
            // tracks-server tab.
            if (OptForm.Settings.AlwaysShowTracksServerDialog || !DbReinit())
            {
                MainFormEnable();
                OptForm.ShowForm(OptForm.OptionTabIndex.TAB_TRACKS_SERVER, true);
            }
            else
            {
                // Success path: network map access is allowed, the lists get their first fill, and
                // only then does the periodic timer start.
                Map.NetAccessPermission = true;
                deviceListsUpdate(false);
                DeviceListTimerEnable(true);

                MainFormEnable();
            }
		}

        /// <summary>
        /// Hides the start-up form, re-shows the selected tab page and enables the window, in that
        /// order.
        /// </summary>
        private void MainFormEnable()
        {
            StartUpForm.ShowForm(false);
            MainTabControl.SelectedTab.Show(); // Mono leaves the selected page hidden when the one before it was removed
            Enabled = true;
            TSActivate();
        }

        /// <summary>
        /// Chooses the connection routine by mode; both return false when no usable subsystem is
        /// found.
        /// </summary>
        public bool DbReinit()
        {
            if (OptForm.Settings.IsUr03MultiUserMode) return DbReinitUr03MultiUserMode();

            return DbReinitUr02Ur03Mode();
        }

        /// <summary>
        /// In multi-user mode only the UR03 database is used, so the UR02 tab and its search menu
        /// items are removed up front.
        /// </summary>
        public bool DbReinitUr03MultiUserMode()
        {
            SearchNewUR02DevicesMenuItem.Visible = SearchLostUR02DevicesMenuItem.Visible = SearchElementsSeparatorMenuItem.Visible = UR02DeleteMenuItem.Enabled = false;
            // Deleting UR03 devices needs both administrative mode and a multi-user admin account.
            UR03DeleteMenuItem.Enabled = OptForm.Settings.IsAdministrativeMode && OptForm.Settings.IsUr03MultiuserModeAdminUser;
            Ur02DataBase.Disconnect();
            if (MainTabControl.TabPages.Contains(PELMENIA02TabPage)) MainTabControl.TabPages.Remove(PELMENIA02TabPage);

            Db.Ur03DataBase.Disconnect();
            Db.Ur03DataBase.AutoConnect();
            // Resets the track and the tracking state so nothing from a previous connection stays
            // on screen.
            TrackHelper.ResetTrack();
            Ur03TrackingHelper.Clear();

            if (Db.Ur03DataBase.IsSubsystemOnline())
            {
                // Database notifications call DbNotifyCallback, which reloads the device lists in
                // place of the timer.
                Db.Ur03DataBase.DbCallbackEvent += DbNotifyCallback;

                // Calibration storage is connected and disconnected at once, so no calibration
                // connection stays open after reinit.
                Db.FuelCalibration.Disconnect();
                Db.FuelCalibration.AutoConnect();
                Db.FuelCalibration.Disconnect();

                return true;
            }

            // Failure path: the connection is dropped, deletion is disabled and the user is warned
            // before returning false.
            Db.Ur03DataBase.Disconnect();
            UR03DeleteMenuItem.Enabled = false;
            MessageBox.Show(Language.Translate("ServiceGpsServerNotRunningOnServer"),
                            Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return false;
        }

        /// <summary>
        /// Ignores the IMEI and the command and reloads all lists; deviceListsUpdate moves the call
        /// onto the UI thread when needed.
        /// </summary>
        private void DbNotifyCallback(IMEI imei, string cmd)
        {
            deviceListsUpdate(false);
        }

        /// <summary>
        /// Reconnects both subsystems and then adds or removes each tab and its menu items
        /// according to whether that subsystem is online.
        /// </summary>
        public bool DbReinitUr02Ur03Mode()
        {
            Ur02DataBase.Disconnect();
            Db.Ur03DataBase.Disconnect();

            Ur02DataBase.Connect();
            Db.Ur03DataBase.AutoConnect();

            TrackHelper.ResetTrack();
            Ur03TrackingHelper.Clear();

            // Проверяем доступность УР02. Если доступен то отображаем вкладку PELMENIA02 и пункты меню поиска и удаления УР02
            if (Ur02DataBase.IsSubsystemOnline())
            {
                // The PELMENIA02 tab is added only when its view menu item is checked, so a tab
                // the user hid stays hidden even with UR02 online.
                if (!MainTabControl.TabPages.Contains(PELMENIA02TabPage) && ViewDevicesUR02.Checked) MainTabControl.TabPages.Add(PELMENIA02TabPage);
                SearchNewUR02DevicesMenuItem.Visible = SearchLostUR02DevicesMenuItem.Visible = SearchElementsSeparatorMenuItem.Visible = UR02DeleteMenuItem.Enabled = OptForm.Settings.IsAdministrativeMode;
            }
            else
            {
                Ur02DataBase.Disconnect();
                MainTabControl.TabPages.Remove(PELMENIA02TabPage);
                SearchNewUR02DevicesMenuItem.Visible = SearchLostUR02DevicesMenuItem.Visible = SearchElementsSeparatorMenuItem.Visible = UR02DeleteMenuItem.Enabled = false;
            }

            // Проверяем доступность УР03. Если доступен то отображаем вкладку PELMENIA03 и пункт меню Удалить УР03
            if (Db.Ur03DataBase.IsSubsystemOnline())
            {
                if (!MainTabControl.TabPages.Contains(PELMENIA03TabPage)) MainTabControl.TabPages.Add(PELMENIA03TabPage);

                UR03DeleteMenuItem.Enabled = OptForm.Settings.IsAdministrativeMode;
            }
            else
            {
                Db.Ur03DataBase.Disconnect();
                MainTabControl.TabPages.Remove(PELMENIA03TabPage);
                UR03DeleteMenuItem.Enabled = false;
            }

            // No tab left means neither subsystem is usable; the false result makes MainForm_Load
            // open the options dialog.
            if (!MainTabControl.TabPages.Contains(PELMENIA02TabPage) && !MainTabControl.TabPages.Contains(PELMENIA03TabPage))
            {
                MessageBox.Show(Language.Translate("NoneOfSubsystemServerNotRunning"),
                                Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            // The saved tab index is applied only when there is a choice; an out-of-range value,
            // e.g. 2 with two tabs, falls back to 0.
            if (MainTabControl.TabCount > 1)
            {
                int visibleTab = Headers.INIFile.ReadInt("visible_tab", 0);
                MainTabControl.SelectedIndex = (visibleTab >= 0 && visibleTab < MainTabControl.TabCount) ? visibleTab : 0;
            }

            Db.FuelCalibration.Disconnect();
            Db.FuelCalibration.AutoConnect();
            Db.FuelCalibration.Disconnect();

            return true;
        }

        /// <summary>
        /// Signature used to re-invoke deviceListsUpdate on the UI thread.
        /// </summary>
        private delegate void deviceListsUpdateDelegate(bool throwExceptions);

        public void deviceListsUpdate(bool throwExceptions)
        {
            // Если в основном потоке приложения вызывается какая-либо процедура
            // генерирующая событие и процедура обработчика события модифицирует интерфейс
            // то используется следующий механизм для перевода вызова в главный поток приложения.
            if (!IsDisposed && InvokeRequired) { Invoke(new deviceListsUpdateDelegate(deviceListsUpdate), new object[] { throwExceptions }); return; }

            // Dispatches by mode; each routine either rethrows or reports errors through
            // Program.GUIThreadException, depending on throwExceptions.
            if (OptForm.Settings.IsUr03MultiUserMode) _updateUr03v2DeviceList(throwExceptions);
            else _updateUr02Ur03DeviceList(throwExceptions);
        }

        /// <summary>
        /// Does not touch the timer, since DeviceListTimerEnable does nothing in multi-user mode.
        /// </summary>
        private void _updateUr03v2DeviceList(bool throwExceptions)
        {
            try
            {
                if (Db.Ur03DataBase.IsConnected())
                {
                    InternalUpdateUr03DeviceList();
                    UpdateUr03TrackingHelper();
                }
            }
            catch (Exception ex)
            {
                if (throwExceptions)
                {
                    throw;
                }
                else
                {
                    Program.GUIThreadException(null, new ThreadExceptionEventArgs(ex));
                }
            }
        }

        /// <summary>
        /// Stops the timer during the load so an Elapsed event cannot start a second refresh
        /// midway; it is restored afterwards, but when throwExceptions is true and the load throws,
        /// the restore is skipped and the timer stays off.
        /// </summary>
        private void _updateUr02Ur03DeviceList(bool throwExceptions)
        {
            bool timerState = DeviceListTimerEnable(false);

            try
            {
                if (Ur02DataBase.IsConnected()) Ur02DataBase.SafeLoadDeviceList(ur02Multilist);

                if (Db.Ur03DataBase.IsConnected())
                {
                    InternalUpdateUr03DeviceList();
                    UpdateUr03TrackingHelper();
                }
            }
            catch (Exception ex)
            {
                if (throwExceptions) throw;
                else Program.GUIThreadException(null, new ThreadExceptionEventArgs(ex));
            }

            DeviceListTimerEnable(timerState);
        }

        /// <summary>
        /// Runs only while tracking mode is on: it pulls new GPS data, moves to the selected point
        /// without forcing it, and refreshes the info panel.
        /// </summary>
        private void UpdateUr03TrackingHelper()
        {
            if (Ur03TrackingHelper.tracking_mode_enabled())
            {
                Ur03TrackingHelper.update_gps_data_from_db();
                Ur03TrackingHelper.jump_to_selected_point(false);
                ShowInfoUr03Tracking();
            }
        }

        /// <summary>Получение последних данных слежения и вывод в инфо-панель.</summary>
        private void ShowInfoUr03Tracking()
        {
            // Updates the info panel only when refreshing is checked and a tracked device is
            // selected, using the first entry of its last-position list.
            if (UR03RefreshingValueParam.Checked && Program.MF.ur03tracking_multilist.SelectedItem != null)
            {
                Ur03Device selectedDevice = (Ur03Device)Program.MF.ur03tracking_multilist.SelectedItem.data;

                if (selectedDevice.LastPositionList.Count > 0)
                {
                    map_point_t main_point = new map_point_t(selectedDevice.LastPositionList[0]);
                    SelectedPointListViewSetData(main_point, selectedDevice.Imei, selectedDevice.Name);
                }
            }
        }

        /// <summary>
        /// Rebuilds the UR03 list from scratch and, in the same pass, derives the global alarm
        /// state.
        /// </summary>
        private void InternalUpdateUr03DeviceList()
        {
            Multilist ur03_multilist = ur03Multilist;

            try
            {
                bool alarmState = false;

                // EndUpdate sits in finally, so the list leaves update mode even if GetDeviceList
                // throws.
                ur03_multilist.BeginUpdate();
                ur03_multilist.Clear();

                List<Ur03Device> ur03_devs = Db.Ur03DataBase.GetDeviceList();

                foreach (Ur03Device dev in ur03_devs)
                {
                    MultilistItem elem = new MultilistItem(dev.Name, dev, new List<DescItem>());

                    // Devices with a pending reinit, an auth warning, an engine stop or an alarm
                    // are inserted at index 0, so they sit above normal devices; a later flagged
                    // device goes above an earlier one, e.g. flagged A then flagged B lists B, A,
                    // then the rest.
                    bool reserveItem = false;

                    // A pending reinit hides the auth warning text; only one of the two is shown.
                    if (dev.Reinit)
                    {
                        elem.desc.Add(new DescItem(Language.Translate("SentQueryReinitialization"), Brushes.Red));
                        reserveItem = true;
                    }
                    else
                    {
                        if (dev.AuthWarning)
                        {
                            elem.desc.Add(new DescItem(dev.AuthWarningText, Brushes.Red));
                            reserveItem = true;
                        }
                    }

                    // Both flags set means the stop has taken effect (white on red); only the user
                    // flag means it is still pending; only the device flag gets the StartEngine
                    // text.
                    if (dev.UsrConfig.engine_stop || dev.DevConfig.engine_stop)
                    {
                        if (dev.UsrConfig.engine_stop && dev.DevConfig.engine_stop) elem.desc.Add(new DescItem(Language.Translate("EngineStopped"), Brushes.White, Brushes.Red));
                        else if (dev.UsrConfig.engine_stop) elem.desc.Add(new DescItem(Language.Translate("EngineStopping"), Brushes.Red));
                        else if (dev.DevConfig.engine_stop) elem.desc.Add(new DescItem(Language.Translate("StartEngine"), Brushes.Red));
                        reserveItem = true;
                    }

                    // Only an alarm set on both sides counts as active; any one such device turns
                    // the global alarm on for the whole list.
                    if (dev.UsrConfig.alarm_button || dev.DevConfig.alarm_button)
                    {
                        if (dev.UsrConfig.alarm_button && dev.DevConfig.alarm_button)
                        {
                            elem.desc.Add(new DescItem(Language.Translate("PressedAlarmButton"), Brushes.White, Brushes.Red));
                            alarmState = true;
                        }
                        else if (dev.DevConfig.alarm_button) elem.desc.Add(new DescItem(Language.Translate("CancelAlarmUser"), Brushes.Red));
                        else if (dev.UsrConfig.alarm_button) elem.desc.Add(new DescItem(Language.Translate("CancelAlarmDevice"), Brushes.Red));
                        reserveItem = true;
                    }

                    if (dev.Online) elem.desc.Add(new DescItem(Language.Translate("Connected"), Brushes.White, Brushes.Green));
                    else
                    {
                        string strOffline;
                        // Zero ticks is the default DateTime, meaning no last-online time is
                        // known, so the plain Offline text is used.
                        if (dev.LastOnlineTimeUTC.Ticks == 0)
                        {
                            strOffline = Language.Translate("Offline");
                        }
                        else
                        {
                            strOffline = Language.Translate("Offline") + " ({0})";

                            // The UTC time is converted to local time before formatting, e.g.
                            // "Offline (05.03.2021 14:07:09)" with the translated word.
                            strOffline = string.Format(strOffline, dev.LastOnlineTimeUTC.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss"));
                        }

                        elem.desc.Add(new DescItem(strOffline));
                    }

                    if (dev.UsrConfig != null && dev.DevConfig != null && dev.UsrConfig.IsRealTimeMode() || dev.DevConfig.IsRealTimeMode())
                    {
                        if (dev.UsrConfig.IsRealTimeMode() && dev.DevConfig.IsRealTimeMode()) elem.desc.Add(new DescItem(Language.Translate("RealTime")));
                        else if (dev.UsrConfig.IsRealTimeMode()) elem.desc.Add(new DescItem(Language.Translate("EnablingRealTime")));
                        else if (dev.DevConfig.IsRealTimeMode()) elem.desc.Add(new DescItem(Language.Translate("DisablingRealTime")));
                    }

                    elem.desc.Add(new DescItem(string.Format("IMEI: {0}", dev.Imei.ToString())));

                    // The firmware line is added only when the version string is not null or
                    // empty.
                    if (!string.IsNullOrEmpty(dev.FwVersion)) elem.desc.Add(new DescItem(string.Format(Language.Translate("VersionSoftware") + ": {0}", dev.FwVersion)));

                    if (reserveItem) ur03_multilist.InsertItem(0, elem);
                    else ur03_multilist.AddItem(elem);
                }

                // Set once after the loop, so the alarm goes off again as soon as no listed device
                // has an active alarm.
                Headers.SetAlarmState(alarmState ? Headers.AlarmState.AlarmOn : Headers.AlarmState.AlarmOff);
            }
            finally
            {
                ur03_multilist.EndUpdate();
            }

            // Runs after EndUpdate: an empty list gets a selected placeholder item, so ItemsCount
            // is never zero afterwards.
            if (ur03_multilist.ItemsCount == 0)
            {
                ur03_multilist.AddItem(new MultilistItem(Language.Translate("DeviceListEmpty")));
                ur03_multilist.SelectedIndex = 0;
            }
        }

		/// <summary>
		/// Stops the player and the timer before saving, so no refresh runs during teardown; the
		/// map is freed before the databases close.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
            TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
            Headers.SetAlarmState(Headers.AlarmState.Shutdown);

            DeviceListTimerEnable(false);
            SaveSettings();

            Map.Free();

            Ur02DataBase.Disconnect();
            Db.Ur03DataBase.Dispose();
		}

		private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			MainTabControl.Refresh();
		}

		private void ExitMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

        private void MainTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes the tab index at once, so the choice survives even if the application does
            // not close normally.
            Headers.INIFile.WriteInt("visible_tab", MainTabControl.SelectedIndex);

            ur_mulitlist_actual = false;
        }

		private void MapPictureBox_Paint(object sender, PaintEventArgs e)
		{
			// Paint only copies the back buffer; drawing into it happens in the Map methods.
			Map.DrawFromBackBuffer(e);
		}

		private void MapPictureBox_Resize(object sender, EventArgs e)
		{
			Map.UpdateMapWindowSize(true);
            // Re-applies the tracking panel at its current location after the map size changes.
            UR03TrackingPanelSetLocation(UR03TrackingPanel.Location);
		}

		/// <summary>
		/// Left press starts a drag in DEFAULT mode; in ZONE_EDIT it first tries to grab a zone
		/// point and only starts a drag when none is hit.
		/// </summary>
		private void MapPictureBox_MouseDown(object sender, MouseEventArgs e)
		{
            switch(MapMouseMode)
            {
                case MAP_MOUSE_MODE.DEFAULT:
                    // нажатие левой кнопки мыши на карте
                    // если начал выполняться сдвиг карты, то изменяем курсор
                    if (e.Button == MouseButtons.Left && Map.SetMouseStartPoint(e))
                    {
                        MapMouseMode = MAP_MOUSE_MODE.MAP_MOVE;
                        MapPictureBox.Cursor = mapMoveCursor;
                    }
                    break;

                case MAP_MOUSE_MODE.ZONE_EDIT:
                    // произвоодим поиск точки зоны, которую можно перемещать

                    // нажатие левой кнопки мыши на карте
                    if (e.Button == MouseButtons.Left)
                    {
                        // если в данном месте карты содержится точка - перемещать можно зону
                        if (GlobalZoneHelper.zoneHelper.FindEditedZoneMovingPoint(e.X, e.Y))
                        {
                            Map.CurrentTopLevelDrawObject = GlobalZoneHelper.zoneHelper.ZoneEditedElement;
                            Map.Refresh();  // делаем отрисовку полного expose (вместе с перемещаемыми объектами)
                        }
                        else
                        {
                            // если начал выполняться сдвиг карты, то изменяем курсор
                            if (Map.SetMouseStartPoint(e))
                            {
                                MapMouseMode = MAP_MOUSE_MODE.MAP_MOVE;
                                MapPictureBox.Cursor = mapMoveCursor;
                            }
                        }
                    }
                    break;
            }
        }

		/// <summary>
		/// DEFAULT shows coordinates, MAP_MOVE drags while the left button is held, and ZONE_EDIT
		/// moves the grabbed zone point and still shows coordinates.
		/// </summary>
		private void MapPictureBox_MouseMove(object sender, MouseEventArgs e)
		{
            switch (MapMouseMode)
            {
                case MAP_MOUSE_MODE.DEFAULT:
                    UpdateCoordStatusBar(e.X, e.Y);
                    break;

                case MAP_MOUSE_MODE.MAP_MOVE:
                    if (e.Button == MouseButtons.Left) Map.OnMapLBtnMouseMove(e);
                    break;

                case MAP_MOUSE_MODE.ZONE_EDIT:
                    // если перемещается точка редактируемой зоны
                    if (GlobalZoneHelper.zoneHelper.IsEditedZoneMovingPointExist)
                    {
                        GlobalZoneHelper.zoneHelper.ZoneEditedElement.UpdateSelectedPointOnMouseMove(e.X, e.Y);
                        Map.Refresh();
                    }

                    UpdateCoordStatusBar(e.X, e.Y);
                    break;
            }
        }

		private void MapPictureBox_MouseUp(object sender, MouseEventArgs e)
		{
            // Resets the drag cursor before the mode switch, whatever the mode.
            if (MapPictureBox.Cursor != Cursors.Default) MapPictureBox.Cursor = Cursors.Default;

            switch (MapMouseMode)
            {
                case MAP_MOUSE_MODE.DEFAULT:
                    // отпускание правой кнопки мыши на карте
                    if (e.Button == MouseButtons.Right)
                    {
                        // добавляем точку в линейку
                        RulerHelper.AddWGS84Point(Map.WindowPointToWGS84Point(e.X, e.Y));
                        Map.RedrawMap();
                    }
                    break;

                case MAP_MOUSE_MODE.MAP_MOVE:
                    // отпускание левой кнопки мыши на карте
                    if (e.Button == MouseButtons.Left)
                    {
                        // после отпускания левой кнопки мыши устанавливаем последний режим карты
                        MapMouseMode = LastMapMouseMode;

                        // No movement since the press means a click, so it selects a track point
                        // instead of redrawing after a drag.
                        if (Map.CompareMouseStartPoint(e))
                        {
                            // карта не сдвигалась - обрабатываем выбор точки трека
                            ProcessSelectedTrackPoint(e.X, e.Y);
                        }
                        else
                            Map.RedrawMapOnMouseUp();
                    }
                    break;

                case MAP_MOUSE_MODE.ZONE_EDIT:
                    // в режиме перемещения зоны
                    if (GlobalZoneHelper.zoneHelper.IsEditedZoneMovingPointExist)
                    {
                        GlobalZoneHelper.zoneHelper.ResetEditedZoneMovingPoint();
                        // Adding a point is enabled only when a zone point is selected, i.e. the
                        // index is not -1.
                        AddNewPointZoneEditButton.Enabled = (GlobalZoneHelper.zoneHelper.SelectedPointIndex != -1);
                        // с перемещаемых объектов отменяем подсветку
                        Map.CurrentTopLevelDrawObject = null;
                        Map.RedrawMap();
                    }

                    // A right release in zone edit adds a point at the cursor, after any point
                    // drag has ended.
                    if (e.Button == MouseButtons.Right)
                    {
                        GlobalZoneHelper.zoneHelper.AddNewWGSPoint(e.X, e.Y);
                    }
                    break;
            }
        }

        private void MapPictureBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // двойное нажатие левой кнопки мыши на карте
            if (e.Button == MouseButtons.Left) ClearRulerToolStripButton_Click(null, null);
        }

        /// <summary>
        /// Shows the coordinates under the cursor, or the not-defined text when the window point
        /// has no WGS84 position.
        /// </summary>
        private void UpdateCoordStatusBar(int mouseX, int mouseY)
        {
            WGS84Point point = Map.WindowPointToWGS84Point(mouseX, mouseY);
            if (!point.IsNaN)
                CoordStatusLabel.Text = string.Format("{0} [{1}]", Language.Translate("Coordinates"),
                    Util.LatLonToString("; ", point.latitude, point.longitude));
            else
                CoordStatusLabel.Text = Language.Translate("CoordinatesNotDefined");
        }

        private void LoadMapFromNetworkButton_Click(object sender, EventArgs e)
		{
            // Toggles the network map setting and redraws so the change shows at once.
            TSLoadMapsFromNetwork = !TSLoadMapsFromNetwork;
            Map.RedrawMap();
        }

        private void HelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mono's shell execute finds xdg-open for a document but never runs it,
            // so on Unix the manual is handed to xdg-open by name.
            if (Environment.OSVersion.Platform == PlatformID.Unix) { System.Diagnostics.Process.Start("xdg-open", "\"" + Path.Combine(Application.StartupPath, "manual.pdf") + "\""); return; }
            // Other platforms open the manual with a backslash path relative to the start-up
            // folder.
            System.Diagnostics.Process.Start(Application.StartupPath + "\\manual.pdf");
        }

        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
             AboutForm.ShowFormModal();
        }

        /// <summary>
        /// Bounds are stored only in the Normal state, so the saved size is the normal one even
        /// when the window is closed maximized; Minimized changes nothing.
        /// </summary>
        private void MainForm_Move_Resize(object sender, EventArgs e)
        {
            switch(WindowState)
            {
                case FormWindowState.Normal:
                    _windowState.x = Location.X;
                    _windowState.y = Location.Y;
                    _windowState.width = Size.Width;
                    _windowState.height = Size.Height;
                    _windowState.state = 0;
                    break;

                case FormWindowState.Maximized:
                    _windowState.state = 1;
                    break;
            }

            // корректируем положение сплитеров после рысвных операций с окном
            if (VSplitContainer.SplitterDistance > VSplitContainer.Width - VSplitContainer.Panel2MinSize)
                set_splitter_distance(VSplitContainer, VSplitContainer.Width - VSplitContainer.Panel2MinSize);
        }

        /// <summary>
        /// Silently ignores out-of-range values, which lets callers pass -1 for no saved value.
        /// </summary>
        private void set_splitter_distance(SplitContainer split, int splitter_distance)
        {
            if (splitter_distance >= split.Panel1MinSize && splitter_distance <= split.Width - split.Panel2MinSize)
                split.SplitterDistance = splitter_distance;
        }

        private void OptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OptForm.ShowForm(OptForm.OptionTabIndex.TAB_INTERNET_OPTIONS);
        }

        /// <summary>
        /// Handles only wheel messages; returning true consumes the message when it was over the
        /// map, and all other messages pass through.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WinAPI.user32.WM_MOUSEWHEEL)
            {
                WinAPI.user32.POINT pt;

                Point mouse_pos = new Point();
                // The cursor's screen position: under Mono a wheel message's LParam holds
                // coordinates relative to the window under the cursor, not screen coordinates.
                mouse_pos.X = pt.X = MousePosition.X;
                mouse_pos.Y = pt.Y = MousePosition.Y;

                Point map_center = Map.GetMapWindowCenter();

                // Zooms only when the window directly under the cursor is the map picture box.
                if (WinAPI.user32.WindowFromPoint(pt) == MapPictureBox.Handle)
                {
                    mouse_pos = MapPictureBox.PointToClient(mouse_pos);

                    WGS84Point mouse_point = Map.WindowPointToWGS84Point(mouse_pos);

                    // Offsets from the cursor to the map centre; adding them to the cursor's point
                    // at the new zoom keeps the same place under the cursor, e.g. cursor 100 px
                    // left of centre gives offsetX 100.
                    int offsetX = map_center.X - mouse_pos.X;
                    int offsetY = map_center.Y - mouse_pos.Y;

                    // The wheel delta is the signed high word of WParam; a positive value (e.g.
                    // 120) zooms in, zero or negative zooms out.
                    if ((short)((long)m.WParam >> 16) > 0)
                    {
                        if (Map.Zoom < MapConst.MaxMapZoom)
                        {
                            int newZoom = Map.Zoom + 1;

                            // When the map cannot be moved, only the zoom changes and the centre
                            // stays where it was.
                            if (Map.MapMoveable)
                            {
                                MercatorPoint mercatorPoint = MapUtil.LatLonToMercatorPoint(mouse_point, newZoom);

                                mercatorPoint.x += offsetX;
                                mercatorPoint.y += offsetY;

                                Map.SetMapCenter(mercatorPoint, newZoom);
                            }

                            Map.Zoom = newZoom;
                        }
                    }
                    else
                    {
                        if (Map.Zoom > MapConst.MinMapZoom)
                        {
                            int newZoom = Map.Zoom - 1;

                            if (Map.MapMoveable)
                            {
                                MercatorPoint mercatorPoint = MapUtil.LatLonToMercatorPoint(mouse_point, newZoom);

                                mercatorPoint.x += offsetX;
                                mercatorPoint.y += offsetY;

                                Map.SetMapCenter(mercatorPoint, newZoom);
                            }

                            Map.Zoom = newZoom;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        private void ReloadMapCacheToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Map.ReloadMapFromNetwork();
        }

        /// <summary>
        /// Out-of-range values become 2; the setter clears the three menu items and checks the one
        /// that matches, e.g. 5 gives 2 and checks DegMinSecMenuItem.
        /// </summary>
        public int CoordFormat
        {
            get { return m_coord_fmt; }
            set
            {
                if (value < 0 || value > 2) m_coord_fmt = 2;
                else m_coord_fmt = value;

                DegMenuItem.Checked = false;
                DegMinMenuItem.Checked = false;
                DegMinSecMenuItem.Checked = false;

                switch(m_coord_fmt)
                {
                    case 0: DegMenuItem.Checked = true; break;
                    case 1: DegMinMenuItem.Checked = true; break;
                    case 2: DegMinSecMenuItem.Checked = true; break;
                }
            }
        }

        private void CoordFormatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sender == null) return;

            if (sender is ToolStripMenuItem)
            {
                // The Tag string picks the format: "D" gives 0, "DM" gives 1, and "DMS" or any
                // other tag gives 2.
                switch (((ToolStripMenuItem)sender).Tag.ToString())
                {
                    case "D": CoordFormat = 0; break;
                    case "DM": CoordFormat = 1; break;
                    case "DMS": CoordFormat = 2; break;
                    default: CoordFormat = 2; break;
                }
            }
        }
    }
}
