/*
 * Builds an options dialog entirely in code and writes the entered values back to the shared
 * Settings instance. The constructor fills tab pages in order. AddPage sets the current page panel
 * that the row helpers append to, so each field lands on the last page added. ShowForm runs the
 * dialog in a loop. On OK it calls SaveSettings, then compares a key of the server values taken
 * before the dialog opened with the saved ones. If a reconnect is needed, it asks the main form to
 * reconnect the databases. When that fails, the same form instance is shown again, still holding
 * what the user typed.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELMENIA.common;

namespace PELMENIA
{
    /// <summary>
    /// The options dialog, built in code: a tab per group of Settings. OK writes every value back
    /// through Settings, which stores it in the INI file.
    /// </summary>
    public class OptForm : Form
    {
        /// <summary>
        /// Cast to int to pick the starting tab, so the value order must match the AddPage order in
        /// the constructor: 0 is the first page and 1 the second.
        /// </summary>
        public enum OptionTabIndex { TAB_TRACKS_SERVER, TAB_INTERNET_OPTIONS }

        /// <summary>
        /// Single shared settings instance, bound to the application INI file when the type is
        /// first used.
        /// </summary>
        public static Settings Settings = new Settings(Headers.INIFile);

        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// The panel that AddRow and AddCheck append to. Each AddPage replaces it, so AddPage must
        /// run before any row helper.
        /// </summary>
        private TableLayoutPanel _page;

        /// <summary>
        /// Assigned once in the constructor and read back in SaveSettings.
        /// </summary>
        private readonly TextBox _dbServer, _dbUser, _dbPassword, _proxyServer, _proxyUser, _proxyPassword, _proxyDomain, _updateUri;
        private readonly NumericUpDown _dbPort, _listTimeout, _proxyPort, _tension, _maxPoints, _maxDays, _zoomOnTrack, _zoomDirection,
            _zoomView, _tailPoints, _parkingRadius, _parkingTime, _noSatellitesTime, _interpolationSteps;
        private readonly CheckBox _alwaysShowServer, _antialiasing, _removeJitter, _tailLine, _changeCarColour, _reportMap, _reportGprs,
            _alarmSound, _systemSpeaker;
        private readonly ComboBox _proxyMode, _language;
        private readonly Button _carColour;

        /// <summary>
        /// Shows the dialog on the given tab. reconnect is set where the databases are not
        /// connected (start-up that failed or was told to ask, a database error): after OK they
        /// are connected again with the new values and the device lists refresh, as at start-up.
        /// From the menu the same happens when the server values change. A failed connection shows
        /// its error and the dialog again, until it succeeds or the user cancels.
        /// </summary>
        public static void ShowForm(OptionTabIndex tabIndex, bool reconnect = false)
        {
            using (OptForm form = new OptForm(tabIndex))
            {
                // Taken once before the loop, so later comparisons are against the values from
                // before the dialog first opened.
                string server = ServerKey();
                // The form is reused across iterations. A dialog-result button only hides a modal
                // form, so showing it again keeps the edited values.
                while (form.ShowDialog() == DialogResult.OK)
                {
                    form.SaveSettings();
                    // Example: changing only the proxy port saves it and returns here without
                    // touching the database connection.
                    if (!reconnect && server == ServerKey())
                        return;
                    try
                    {
                        if (Program.MF.DbReinit())
                        {
                            Program.MF.Map.NetAccessPermission = true;
                            Program.MF.deviceListsUpdate(false);
                            Program.MF.DeviceListTimerEnable(true);
                            return;
                        }
                    }
                    catch (DbException ex)
                    {
                        // Only DbException is caught here. Any other exception leaves ShowForm,
                        // and the form is disposed by the using block.
                        Program.dbErrorMessage(ex);
                    }
                    // After a failure the next OK retries the connection even if the server values
                    // are then unchanged.
                    reconnect = true;
                }
            }
        }

        private static string ServerKey()
        {
            // The password is part of the key, so changing only the password also triggers a
            // reconnect. The newline separator keeps a server "a" with user "bc" distinct from
            // server "ab" with user "c".
            return string.Join("\n", Settings.DbServer, Settings.DbPort, Settings.DbUser, Settings.DbPassword);
        }

        /// <summary>
        /// Private, so only ShowForm creates the dialog.
        /// </summary>
        private OptForm(OptionTabIndex tabIndex)
        {
            Text = Language.Translate("Options");
            ClientSize = new Size(500, 420);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            AddPage("TracksServer");
            _dbServer = AddText("Server", Settings.DbServer);
            _dbPort = AddNumber("Port", 1, 65535, Settings.DbPort);
            _dbUser = AddText("User", Settings.DbUser);
            _dbPassword = AddText("Password", Settings.DbPassword);
            _dbPassword.UseSystemPasswordChar = true;
            // Seconds: SaveSettings multiplies by 1000, so the timer interval ranges from 5000 to
            // 3,600,000 ms.
            _listTimeout = AddNumber("DeviceListUpdateIntervalSec", 5, 3600, Settings.PelmeniaDeviceListUpdateTimeoutSec);
            _alwaysShowServer = AddCheck("AlwaysShowTracksServerDialog", Settings.AlwaysShowTracksServerDialog);

            AddPage("InternetOptions");
            // Modes other than 0..2 act as the system proxy, so they show as mode 1.
            _proxyMode = AddCombo("ProxyMode", new object[] { Language.Translate("ProxyNone"), Language.Translate("ProxySystem"), Language.Translate("ProxyUser") },
                Settings.ProxyMode >= 0 && Settings.ProxyMode <= 2 ? Settings.ProxyMode : 1);
            _proxyServer = AddText("ProxyServer", Settings.ProxyServer);
            _proxyPort = AddNumber("Port", 1, 65535, Settings.ProxyPort);
            _proxyUser = AddText("User", Settings.ProxyUserName);
            _proxyPassword = AddText("Password", Settings.ProxyUserPass);
            _proxyPassword.UseSystemPasswordChar = true;
            _proxyDomain = AddText("ProxyDomain", Settings.ProxyDomain);
            // The box shows the normalised absolute form of the stored address.
            _updateUri = AddText("UpdateAddress", Settings.UpdateURI.AbsoluteUri);

            AddPage("MapAndTracks");
            _antialiasing = AddCheck("Antialiasing", Settings.Antialiasing);
            // The float is converted to decimal for the control, which allows 0 to 1 in steps of
            // 0.05.
            _tension = AddNumber("TrackTension", 0, 1, (decimal)Settings.TrackTension);
            _tension.DecimalPlaces = 2;
            _tension.Increment = 0.05m;
            _maxPoints = AddNumber("MaxPointsInTrack", 1000, 100000, Settings.MaxPointsInTrack);
            // Only whole days are shown: a stored period of 36 hours shows as 1 and is saved back
            // as exactly one day.
            _maxDays = AddNumber("MaxTrackPeriodDays", 1, 30, Settings.MaxTrackTimeDelta.Days);
            _zoomOnTrack = AddNumber("ZoomLevelOnTrackChange", MapConst.MinMapZoom, MapConst.MaxMapZoom, Settings.ZoomLevelOnTrackChange);
            _zoomDirection = AddNumber("TrackDirectionMinZoomLevel", MapConst.MinMapZoom, MapConst.MaxMapZoom, Settings.TrackDirectionMinZoomLevel);
            _zoomView = AddNumber("TrackViewMinZoomLevel", MapConst.MinMapZoom, MapConst.MaxMapZoom, Settings.TrackViewMinZoomLevel);
            _removeJitter = AddCheck("AlwaysRemoveJitter", Settings.AlwaysRemovedJitter);
            _tailPoints = AddNumber("RealTimeTrackMaxPointCount", 0, 100, Settings.RealTimeTrackMaxPointCount);
            _tailLine = AddCheck("RealTimeTrackShowTailLine", Settings.RealTimeTrackShowTailLine);
            _changeCarColour = AddCheck("ChangeCarColourWhenSensorChanges", Settings.AlwaysChangeColorCarWhenChangeSensor);
            // A button cannot show a transparent colour, so the stored alpha is dropped.
            _carColour = AddRow("ChangedCarColour", new Button { BackColor = Color.FromArgb(255, Color.FromArgb(Settings.ChangedColorCar)), Width = 40 });
            // Clicking opens a colour picker that starts at the current button colour.
            _carColour.Click += carColour_Click;

            AddPage("Report");
            _parkingRadius = AddNumber("ReportParkingRadiusM", 10, 500, Settings.ReportParkingRadius);
            _parkingTime = AddNumber("ReportParkingTimeMin", 1, 1440, Settings.ReportParkingTime);
            _noSatellitesTime = AddNumber("ReportNoSatellitesTimeMin", 1, 1440, Settings.ReportNoSatellitesTime);
            _interpolationSteps = AddNumber("ReportInterpolationSteps", 2, 60, Settings.ReportInterpolationSteps);
            _reportMap = AddCheck("ReportShowMap", Settings.ReportShowMap);
            _reportGprs = AddCheck("ReportShowGPRSStatus", Settings.ReportShowGPRSStatus);

            AddPage("General");
            // The current culture is placed first, followed by every specific culture sorted by
            // display name. Distinct drops the later duplicate of the current culture, so it stays
            // at index 0, which is selected. A neutral current culture also stays at index 0.
            object[] cultures = new[] { Settings.LanguageInterface }.Concat(CultureInfo.GetCultures(CultureTypes.SpecificCultures).OrderBy(c => c.DisplayName)).Distinct().ToArray<object>();
            _language = AddCombo("LanguageInterface", cultures, 0);
            // Makes the combo show each CultureInfo's DisplayName property instead of its
            // ToString.
            _language.DisplayMember = "DisplayName";
            _alarmSound = AddCheck("PlayAlarmSound", Settings.IsPlayAlarmSound);
            _systemSpeaker = AddCheck("UseSystemSpeakerForAlarm", Settings.IsUseSystemSpeakerForAlarm);

            _tabs.SelectedIndex = (int)tabIndex;

            // The DialogResult on each button ends ShowDialog with that result, which lets the
            // loop in ShowForm tell OK from Cancel.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = Language.Translate("Cancel"), DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            // With right-to-left flow, the first control added sits rightmost, so Cancel ends up
            // to the right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            // Docking works through the controls in reverse of the order they were added, so the
            // Bottom panel takes its strip first and the Fill tabs take the space above it.
            Controls.Add(_tabs);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Runs before the server key is read again in ShowForm, so that comparison sees the new
        /// values.
        /// </summary>
        private void SaveSettings()
        {
            Settings.DbServer = _dbServer.Text;
            Settings.DbPort = (int)_dbPort.Value;
            Settings.DbUser = _dbUser.Text;
            Settings.DbPassword = _dbPassword.Text;
            Settings.PelmeniaDeviceListUpdateTimeoutSec = (int)_listTimeout.Value;
            Settings.AlwaysShowTracksServerDialog = _alwaysShowServer.Checked;

            // The combo index is the stored mode. Example: a stored mode 5 shows as index 1 and is
            // saved back as 1.
            Settings.ProxyMode = _proxyMode.SelectedIndex;
            Settings.ProxyServer = _proxyServer.Text;
            Settings.ProxyPort = (int)_proxyPort.Value;
            Settings.ProxyUserName = _proxyUser.Text;
            Settings.ProxyUserPass = _proxyPassword.Text;
            Settings.ProxyDomain = _proxyDomain.Text;
            // An address that is not an absolute URI keeps the stored one.
            Uri uri;
            if (Uri.TryCreate(_updateUri.Text, UriKind.Absolute, out uri))
                Settings.UpdateURI = uri;

            Settings.Antialiasing = _antialiasing.Checked;
            // Decimal to float, so 0.35 is stored as the nearest float value.
            Settings.TrackTension = (float)_tension.Value;
            Settings.MaxPointsInTrack = (int)_maxPoints.Value;
            Settings.MaxTrackTimeDelta = TimeSpan.FromDays((double)_maxDays.Value);
            Settings.ZoomLevelOnTrackChange = (int)_zoomOnTrack.Value;
            Settings.TrackDirectionMinZoomLevel = (int)_zoomDirection.Value;
            Settings.TrackViewMinZoomLevel = (int)_zoomView.Value;
            Settings.AlwaysRemovedJitter = _removeJitter.Checked;
            Settings.RealTimeTrackMaxPointCount = (int)_tailPoints.Value;
            Settings.RealTimeTrackShowTailLine = _tailLine.Checked;
            Settings.AlwaysChangeColorCarWhenChangeSensor = _changeCarColour.Checked;
            // The button colour always has alpha 255, so the stored value is fully opaque.
            Settings.ChangedColorCar = _carColour.BackColor.ToArgb();

            Settings.ReportParkingRadius = (int)_parkingRadius.Value;
            Settings.ReportParkingTime = (int)_parkingTime.Value;
            Settings.ReportNoSatellitesTime = (int)_noSatellitesTime.Value;
            Settings.ReportInterpolationSteps = (int)_interpolationSteps.Value;
            Settings.ReportShowMap = _reportMap.Checked;
            Settings.ReportShowGPRSStatus = _reportGprs.Checked;

            // The culture is applied at the next start (Program.Main).
            Settings.LanguageInterface = (CultureInfo)_language.SelectedItem;
            Settings.IsPlayAlarmSound = _alarmSound.Checked;
            Settings.IsUseSystemSpeakerForAlarm = _systemSpeaker.Checked;

            // Unlike the culture, the new list interval takes effect at once. Example: 30 seconds
            // becomes 30000 ms.
            Program.DeviceListTimer.Interval = Settings.PelmeniaDeviceListUpdateTimeoutSec * 1000;
        }

        /// <summary>
        /// The button colour changes only on OK in the picker. It is stored only when the options
        /// dialog itself is accepted.
        /// </summary>
        private void carColour_Click(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog { Color = _carColour.BackColor })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _carColour.BackColor = dialog.Color;
            }
        }

        /// <summary>
        /// The two-column panel is auto-sized and docked to the top inside a scrolling page, so a
        /// page taller than the dialog gets a scrollbar.
        /// </summary>
        private void AddPage(string key)
        {
            _page = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(8) };
            TabPage page = new TabPage(Language.Translate(key)) { AutoScroll = true };
            page.Controls.Add(_page);
            _tabs.TabPages.Add(page);
        }

        /// <summary>
        /// Adds a translated label in the left column and the control in the right. Every row fills
        /// both cells, which keeps labels and controls paired.
        /// </summary>
        private T AddRow<T>(string key, T control) where T : Control
        {
            _page.Controls.Add(new Label { Text = Language.Translate(key), AutoSize = true, Anchor = AnchorStyles.Left });
            _page.Controls.Add(control);
            return control;
        }

        private TextBox AddText(string key, string value)
        {
            return AddRow(key, new TextBox { Text = value, Width = 240 });
        }

        /// <summary>
        /// Minimum and Maximum are set before Value, and the stored value must lie within them, or
        /// setting Value throws ArgumentOutOfRangeException. Example: a stored port 0 against the
        /// range 1 to 65535.
        /// </summary>
        private NumericUpDown AddNumber(string key, decimal min, decimal max, decimal value)
        {
            return AddRow(key, new NumericUpDown { Maximum = max, Minimum = min, Value = value, Width = 80 });
        }

        /// <summary>
        /// index must lie within items, or setting SelectedIndex throws. DropDownList allows no
        /// free text, so a selection always maps to an item.
        /// </summary>
        private ComboBox AddCombo(string key, object[] items, int index)
        {
            ComboBox combo = AddRow(key, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 });
            combo.Items.AddRange(items);
            combo.SelectedIndex = index;
            return combo;
        }

        /// <summary>
        /// A check box carries its own translated text and spans both columns instead of taking a
        /// separate label.
        /// </summary>
        private CheckBox AddCheck(string key, bool value)
        {
            CheckBox check = new CheckBox { Text = Language.Translate(key), Checked = value, AutoSize = true };
            _page.Controls.Add(check);
            _page.SetColumnSpan(check, 2);
            return check;
        }
    }
}
