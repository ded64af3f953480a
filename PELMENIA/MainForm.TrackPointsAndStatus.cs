/*
 * Handles the main form's work around the current track. A click on the map selects the nearest
 * track point, and that point's GPS frame is shown as key/value rows in a list view. The file also
 * covers CSV export and import of tracks, saving the map image, keyboard navigation along the
 * track, the date-range pickers and UR02 device commands. TrackHelper holds the shared state: the
 * current track, the selected point and the player state, which the click, keyboard and export
 * handlers all read. The public TS-prefixed methods can be called from any thread, because each
 * one re-invokes itself on the UI thread through Invoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace PELMENIA
{
    /// <summary>
    /// Главная форма
    /// </summary>
    public partial class MainForm : Form, IMessageFilter
    {
        /// <summary>
        /// Обработчик события верификации сверсии программы
        /// </summary>
        private void CheckUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item is disabled and relabelled while the synchronous check runs. If
            // CheckUpdates returns true the application exits. Otherwise the label is restored
            // with the "&" mnemonic prefix and the item is re-enabled.
            CheckUpdatesMenuItem.Enabled = false;
            CheckUpdatesMenuItem.Text = Language.Translate("CheckingForUpdates");
            if (Updater.CheckUpdates(false))
                Application.Exit();
            CheckUpdatesMenuItem.Text = "&" + Language.Translate("CheckForUpdates");
            CheckUpdatesMenuItem.Enabled = true;
        }

        /// <summary>
        /// Hit-tests a window point against the track by projecting each visible frame to window
        /// pixels and checking it against an 11x11 pixel box centred on (x, y). For example, a
        /// click at (100, 200) gives the box 95..105 by 195..205, and a frame drawn at (104, 196)
        /// is selected.
        /// </summary>
        private void ProcessSelectedTrackPoint(int x, int y)
        {
            // Below the minimum track-direction zoom, a click neither selects nor clears a point,
            // so the existing selection is kept.
            if (Map.Zoom < OptForm.Settings.TrackDirectionMinZoomLevel)
                return;

            track_elements_t track = TrackHelper.GetTrack(false);
            if (track == null)
                return;

            // The 5-pixel half-width is fixed here and does not depend on any setting.
            int radius = 5; //radius;
            int left, right, top, bottom;
            left = x - radius;
            right = x + radius;
            top = y - radius;
            bottom = y + radius;

            // Frames are scanned in track order, so when several points overlap the box, the one
            // with the lowest index wins.
            for (int i = 0; i < track.gps_frames.Count; i++)
            {
                drarorio.gps_data_frame point = track.gps_frames[i];
                // Invisible frames are never hit-tested, even if their coordinates fall inside the
                // box.
                if (point.is_visible_point())
                {
                    Point pnt = Map.WGS84PointToWindowPoint(point.latitude, point.longitude);
                    if (pnt.X >= left && pnt.X <= right && pnt.Y >= top && pnt.Y <= bottom)
                    {
                        // Playback is stopped before the selection changes, so the player cannot
                        // move the selection away from the clicked point.
                        TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
                        TrackHelper.SetSelectedPoint(i);
                        Program.MF.Map.RedrawMap();
                        // IMPORTANT: используем возврат, вместо break
                        // из-за того что EnumTrackPoints продолжал отработку функции,
                        // что приводило к ошибкам в GetCurrentPointGpsData
                        return;
                    }
                }
            }
            // The click missed every visible point. An existing selection is cleared and the map
            // redrawn; if nothing was selected, no redraw happens.
            if (TrackHelper.GetSelectedPoint() != null)
            {
                TrackHelper.ResetSelectedPoints();
                Program.MF.Map.RedrawMap();
            }
        }

        public void SelectedPointListViewClear()
        {
            SelectedPointListView.Items.Clear();
        }

        /// <summary>
        /// Appends one key/value row and widens either column to fit its text plus 5 pixels.
        /// Columns only ever grow: clearing the list does not shrink them back.
        /// </summary>
        private void SelectedPointListViewAdd(string key, string value)
        {
            ListViewItem item = new ListViewItem(key);
            item.SubItems.Add(value);
            SelectedPointListView.Items.Add(item);
            int KeyWidth = Util.GetStringWidth(key, SelectedPointListView) + 5,
                ValueWidth = Util.GetStringWidth(value, SelectedPointListView) + 5;
            if (KeyWidth > SelectedPointListView.Columns[0].Width)
                SelectedPointListView.Columns[0].Width = KeyWidth;
            if (ValueWidth > SelectedPointListView.Columns[1].Width)
                SelectedPointListView.Columns[1].Width = ValueWidth;
        }

        /// <summary>
        /// For a UR03 point the device is identified by its IMEI, otherwise by its numeric ID. Both
        /// overloads funnel into the private four-argument version.
        /// </summary>
        public void SelectedPointListViewSetData(map_point_t selected_element, bool is_ur03_point)
        {
            if (is_ur03_point)
                SelectedPointListViewSetData(selected_element, TrackHelper.CurrentDeviceIMEI, TrackHelper.CurrentDeviceName);
            else
                SelectedPointListViewSetData(selected_element, TrackHelper.CurrentDeviceID, TrackHelper.CurrentDeviceName);
        }

        /// <summary>
        /// Passing a null IMEI is what marks the device as UR02 further down.
        /// </summary>
        public void SelectedPointListViewSetData(map_point_t selected_element, int currentDeviceID, string currentDeviceName)
        {
            SelectedPointListViewSetData(selected_element, null, currentDeviceID, currentDeviceName);
        }

        public void SelectedPointListViewSetData(map_point_t selected_element, IMEI currentDeviceIMEI, string currentDeviceName)
        {
            // The ID of -1 is a filler value. Once an IMEI is supplied, GetFuelLevelSensor takes
            // the IMEI branch and never reads the ID.
            SelectedPointListViewSetData(selected_element, currentDeviceIMEI, -1, currentDeviceName);
        }

        /// <summary>
        /// Marshals to the UI thread, then rebuilds the list inside BeginUpdate/EndUpdate so it
        /// repaints once. A null element leaves the list empty, and EndUpdate is still called on
        /// that early exit.
        /// </summary>
        private void SelectedPointListViewSetData(map_point_t selected_element, IMEI currentDeviceIMEI, int currentDeviceID, string currentDeviceName)
        {
            if (InvokeRequired)
            {
                Invoke(new SelectedPointListViewSetDataDelegate(SelectedPointListViewSetData), new object[] { selected_element, currentDeviceIMEI, currentDeviceID, currentDeviceName });
                return;
            }
            SelectedPointListView.BeginUpdate();
            SelectedPointListView.Items.Clear();
            if (selected_element == null)
            {
                SelectedPointListView.EndUpdate();
                return;
            }
            drarorio.gps_data_frame data = selected_element.gps_data;
            SelectedPointListViewAdd(Language.Translate("Car"),               // транспорт
                currentDeviceName);
            SelectedPointListViewAdd(Language.Translate("DateAndTimeOfDataRecording"), // дата и время записи данных
                data.utc_time.ToLocalTime().ToString("dd MMMM yyyy, HH:mm:ss"));
            SelectedPointListViewAdd(Language.Translate("DateAndTimeOfDataRecordingUTC"), // дата и время записи данных
                data.utc_time.ToString("dd MMMM yyyy, HH:mm:ss"));
            SelectedPointListViewAdd(Language.Translate("LatitudeAndLongitude"), // широта и долгота
                Util.LatLonToString("; ", data.latitude, data.longitude));
            // Ground speed is the magnitude of the east, north and upward components in m/s, times
            // 3.6 to give km/h. For example, east 3, north 4 and upward 0 gives 5 m/s, shown as
            // 18.00 km/h. This row is formatted with the current culture, while the per-axis rows
            // use the invariant culture.
            SelectedPointListViewAdd(Language.Translate("TravelingSpeed"),    // скорость передвижения
                string.Format("{0:F2} {1}",
                Math.Sqrt(data.speed_east * data.speed_east + data.speed_north * data.speed_north + data.speed_upward * data.speed_upward) *
                    (3600.0 / 1000),
                Language.Translate("Speed_km/h")));

            SelectedPointListViewAdd(Language.Translate("PowerSupplyVolts"),  // напряжение питания, В
                data.power_supply_volts_string());
            SelectedPointListViewAdd(Language.Translate("IgnitionVolts"),     // напряжение бортсети, В
                data.ignition_volts_string());

            // A non-null IMEI marks a UR03 device. It decides both the fuel lookup key and which
            // device-specific rows are appended at the end.
            bool ur03 = currentDeviceIMEI != null;
            SelectedPointListViewAdd(Language.Translate("FuelLevelSensor"),
                GetFuelLevelSensor(data, currentDeviceIMEI, currentDeviceID));
            SelectedPointListViewAdd(Language.Translate("DigitalSensor") + " 1", // Цифровой датчик 1
                data.digital_sensor1_bit() ? Language.Translate("DigitalSensorClosed") : Language.Translate("DigitalSensorOpen"));
            SelectedPointListViewAdd(Language.Translate("DigitalSensor") + " 2", // Цифровой датчик 2
                data.digital_sensor2_bit() ? Language.Translate("DigitalSensorClosed") : Language.Translate("DigitalSensorOpen"));
            SelectedPointListViewAdd(Language.Translate("AnalogSensor") + " 1",  // Аналоговый датчик 1
                data.analog_sensor1_volts_string());
            SelectedPointListViewAdd(Language.Translate("AnalogSensor") + " 2",  // Аналоговый датчик 2
                data.analog_sensor2_volts_string());
            SelectedPointListViewAdd(Language.Translate("AnalogSensor") + " 3",  // Аналоговый датчик 3
                data.analog_sensor3_volts_string());
            SelectedPointListViewAdd(Language.Translate("Altitude"),          // высота
                string.Format("{0} {1}", (int)(data.altitude), Language.Translate("Meter")));
            SelectedPointListViewAdd(Language.Translate("SpeedEast"),         // восточная скорость
                string.Format(CultureInfo.InvariantCulture,
                    "{0:F2} " + Language.Translate("Speed_m/s"), data.speed_east));
            SelectedPointListViewAdd(Language.Translate("SpeedNorth"),        // северная скорость
                string.Format(CultureInfo.InvariantCulture,
                    "{0:F2} " + Language.Translate("Speed_m/s"), data.speed_north));
            SelectedPointListViewAdd(Language.Translate("SpeedUpward"),       // вертикальная скорость
                string.Format(CultureInfo.InvariantCulture,
                    "{0:F2} " + Language.Translate("Speed_m/s"), data.speed_upward));
            SelectedPointListViewAdd(Language.Translate("GpsReceiverStatus"), // состояние приёмника GPS
                string.Format("{0} ({1}: {2})", Language.Translate(data.gps_receiver_status_string),
                                                                     Language.Translate("Status"), data.gps_receiver_status));
            SelectedPointListViewAdd(Language.Translate("GpsReceiver"), // GPS приёмник
                data.gps_receiver_bit() ? "Ok" : Language.Translate("MachineError"));
            SelectedPointListViewAdd(Language.Translate("FuelSensor"), // Датчик топлива
                data.fuel_sensor_bit() ? "Ok" : Language.Translate("NotRespondOrNotInstalled"));
            // UR03 devices get GSM, alarm-button and engine-stop rows; other devices get the UR02
            // transceiver row instead.
            if (ur03)
            {
                SelectedPointListViewAdd(Language.Translate("GsmModule"),          // GSM модуль
                    Language.Translate(data.sim300_status_string));
                SelectedPointListViewAdd(Language.Translate("AlarmButton"),      // Кнопка тревоги
                    data.alarm_button_bit() ? Language.Translate("Alarm") : Language.Translate("NotPressed"));
                SelectedPointListViewAdd(Language.Translate("EngineStop"),    // Отсечка двигателя
                    data.engine_stop_bit() ? Language.Translate("EngineStopped") : Language.Translate("Not"));
            }
            else
            {
                SelectedPointListViewAdd(Language.Translate("TransceiverUR02"),     // Трансивер UR02
                    data.ur02_RF_bit() ? "Ok" : Language.Translate("MachineError"));
            }
            SelectedPointListView.EndUpdate();
        }

        /// <summary>
        /// Converts the raw fuel reading to litres when calibration data exists, looked up by IMEI
        /// for UR03 or by device ID otherwise. The converted value is treated as thousandths of a
        /// litre and the hundredths are truncated, so 12345 becomes "12.34". Without calibration,
        /// the hardware value from HwUrToHwSensor is shown in conventional units.
        /// </summary>
        private string GetFuelLevelSensor(drarorio.gps_data_frame data, IMEI currentDeviceIMEI, int currentDeviceID)
        {
            bool ur03 = currentDeviceIMEI != null;
            if (ur03 && Db.FuelCalibration.IsCalDataExist(currentDeviceIMEI))
            {
                int fuelLitreConverted = Db.FuelCalibration.ConvertValue(currentDeviceIMEI, data.fuel_level);
                return string.Format("{0}.{1:00} {2}", fuelLitreConverted / 1000, fuelLitreConverted % 1000 / 10, Language.Translate("LiterShort"));
            }
            else if (!ur03 && Db.FuelCalibration.IsCalDataExist(currentDeviceID))
            {
                int fuelLitreConverted = Db.FuelCalibration.ConvertValue(currentDeviceID, data.fuel_level);
                return string.Format("{0}.{1:00} {2}", fuelLitreConverted / 1000, fuelLitreConverted % 1000 / 10, Language.Translate("LiterShort"));
            }
            else
            {
                return string.Format("{0} {1}", FuelCalibrationBase.HwUrToHwSensor(data.fuel_level), Language.Translate("ConventionalUnitShort"));
            }
        }

        /// <summary>
        /// Обработчик события экспорта трека в csv
        /// </summary>
        private void ExportTrackToCSVMenuItemMenuItem_Click(object sener, EventArgs e)
        {
            // The dialog caption is the menu text with the "&" mnemonic marker removed.
            String Caption = ExportTrackToCSVMenuItem.Text.Replace("&", "");
            track_elements_t track = TrackHelper.GetTrack(false);
            // A missing or empty track shows a notice, and no dialog is opened.
            if (track == null || track.gps_frames.Count == 0)
            {
                TSMessageBox(Language.Translate("ExportingSelectRoute"), // Не выбран трек для сохранения!
                    Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.AddExtension = true;
            sfd.CheckPathExists = true;
            sfd.CheckFileExists = false;
            sfd.DefaultExt = "csv";
            // The default file name embeds the track's begin and end times using dots and
            // underscores, which avoids colons in the file name.
            sfd.FileName = String.Format("track_{0}__{1}.csv", TrackHelper.TrackBeginTime.ToString("dd.MM.yyyy_HH.mm.ss"), TrackHelper.TrackEndTime.ToString("dd.MM.yyyy_HH.mm.ss"));
            sfd.Filter = "сsv files (*.csv)|*.csv|All files (*.*)|*";
            sfd.InitialDirectory = Headers.LastSaveOpenDir;
            sfd.SupportMultiDottedExtensions = true;
            sfd.Title = Caption;
            sfd.ValidateNames = true;
            if (sfd.ShowDialog() != DialogResult.OK)
                return;
            // The chosen folder becomes the starting folder for later save and open dialogs, since
            // all of them share Headers.LastSaveOpenDir.
            Headers.LastSaveOpenDir = Path.GetDirectoryName(sfd.FileName);
            // The writer is chosen by track type: UR02 tracks are keyed by device ID and UR03
            // tracks by IMEI.
            if (!TrackHelper.IsUR03Track)
                CSVLoader.SaveUR02TrackToFile(track.gps_frames, TrackHelper.CurrentDeviceID, sfd.FileName);
            else
                CSVLoader.SaveUR03TrackToFile(track.gps_frames, TrackHelper.CurrentDeviceIMEI, sfd.FileName);
        }

        /// <summary>
        /// Обработчик события просмотра csv трека
        /// </summary>
        private void ShowCSVTrackMenuItem_Click(object sender, EventArgs e)
        {
            // Loads a CSV track chosen by the user and installs it as the current track through
            // TrackHelper. CSVLoader's getters take no file argument, so they describe the file
            // loaded just before and must be called after LoadTrackFromFile.
            string Caption = ShowCSVTrackMenuItem.Text.Replace("&", "");
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.CheckPathExists = true;
            ofd.CheckFileExists = true;
            ofd.DefaultExt = "csv";
            ofd.Filter = Language.Translate("OpenCsvTrackFilterMask");
            ofd.InitialDirectory = Headers.LastSaveOpenDir;
            ofd.SupportMultiDottedExtensions = true;
            ofd.Title = Caption;
            ofd.ValidateNames = true;
            if (ofd.ShowDialog() != DialogResult.OK)
                return;
            Headers.LastSaveOpenDir = Path.GetDirectoryName(ofd.FileName);
            List<drarorio.gps_data_frame> gps_frames = null;
            try
            {
                // Any exception from the loader is shown with its message, and the current track
                // is left unchanged.
                gps_frames = CSVLoader.LoadTrackFromFile(ofd.FileName);
            }
            catch (Exception ex)
            {
                TSMessageBox(string.Format("{0} \"{1}\"\t\n{2}\t", Language.Translate("ErrorLoadingFile"), ofd.FileName, ex.Message),
                    Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A file that parses but yields no frames is rejected in the same way.
            if (gps_frames.Count == 0)
            {
                TSMessageBox(string.Format(Language.Translate("InFileNoMapDataMask"), ofd.FileName), Caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // IMPORTANT: проверяем наличие видимых точек трека
            if (!CSVLoader.VisiblePointsExist())
            {
                // This is only a warning: the track is still installed even if none of its points
                // are visible.
                TSMessageBox(Language.Translate("VisiblePointsNotAvailable"), Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // The track type read from the file decides whether the device is identified by ID or
            // by IMEI.
            if (!CSVLoader.IsUR03Track())
            {
                TrackHelper.SetUR02Track(gps_frames, CSVLoader.GetTrackDeviceID(), CSVLoader.GetTrackDeviceName(),
                    CSVLoader.GetBeginTime(), CSVLoader.GetEndTime());
            }
            else
            {
                TrackHelper.SetUR03Track(gps_frames, CSVLoader.GetTrackDeviceIMEI(), CSVLoader.GetTrackDeviceName(),
                    CSVLoader.GetBeginTime(), CSVLoader.GetEndTime());
            }
        }

        /// <summary>
        /// Обработчик события генерации отчёта
        /// </summary>
        private void GenerateReportMenuItem_Click(object sender, EventArgs e)
        {
            ReportUtil.GenerateReport();
        }

        /// <summary>
        /// Builds the top status line once a track has been set. The percentage is visible points
        /// over all points; for example, 150 of 200 gives 75. The distance in metres is split into
        /// kilometres and remaining metres, so 12345 becomes 12 and 345. The zero-point branch
        /// skips the division, and a null device name means no route was selected at all.
        /// </summary>
        private void OnTrackSetCallback(int pointCount, int visiblePointCount, int showingPointCount, int trackDistance, string deviceName)
        {
            string message;
            if (pointCount != 0)
            {
                // The mask is formatted with the invariant culture, so the percentage always uses
                // a dot as the decimal separator.
                message = String.Format(
                    CultureInfo.InvariantCulture, Language.Translate("TopMessageLabelMask"),
                    deviceName, pointCount, visiblePointCount,
                    (float)visiblePointCount / (float)pointCount * 100, showingPointCount,
                    trackDistance / 1000, trackDistance % 1000);
            }
            else
                message = deviceName != null ?
                    String.Format("[{0}]: {1}", Language.Translate("WaypointsPeriodNo"), deviceName) : // Точки за выбранный период отсутствуют
                    Language.Translate("RouteNotSelected");                // Маршрут не выбран

            setTopMessageLabelText(message);
        }

        /// <summary>
        /// Обработчик события нажатия на кнопку перехода на предыдущую точку
        /// </summary>
        private void PrevPointToolStripButton_Click(object sender, EventArgs e)
        {
            TrackHelper.SelectPrevVisiblePoint();
        }

        /// <summary>
        /// Обработчик события на кнопку перехода на следующую точку
        /// </summary>
        private void NextPointToolStripButton_Click(object sender, EventArgs e)
        {
            TrackHelper.SelectNextVisiblePoint();
        }

        /// <summary>
        /// Обработка событий клавиатуры
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses typed into the SelectedPointInfo field are left alone.
            if (SelectedPointInfo.Focused)
                return; // не перехватываем, так как нажатия в поле SelectedPointInfo

            // KeyDown only marks navigation keys as handled while a point is selected, which stops
            // other controls from reacting to them. The actual actions run in MainForm_KeyUp.
            switch (e.KeyCode)
            {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.R:
                    e.Handled = TrackHelper.GetSelectedPoint() != null;
                    break;
                case Keys.End:
                case Keys.Home:
                    break;
            }
        }

        /// <summary>
        /// Performs the keyboard actions on key release. Left/Right step between visible points,
        /// and Up/Down change zoom. These are gated by the Enabled state of the previous/next
        /// buttons, which TSEnablePrevNextPointButtons controls.
        /// </summary>
        private void MainForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (SelectedPointInfo.Focused)
                return; // не перехватываем, так как нажатия в поле SelectedPointInfo

            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (PrevPointToolStripButton.Enabled)
                    {
                        TrackHelper.SelectPrevVisiblePoint();
                        e.Handled = true;
                    }
                    break;
                case Keys.Right:
                    if (NextPointToolStripButton.Enabled)
                    {
                        TrackHelper.SelectNextVisiblePoint();
                        e.Handled = true;
                    }
                    break;
                case Keys.Up:
                    // Zooming from the keyboard requires both navigation buttons to be enabled,
                    // not just one.
                    if (PrevPointToolStripButton.Enabled && NextPointToolStripButton.Enabled)
                    {
                        Map.Zoom++;
                        e.Handled = true;
                    }
                    break;
                case Keys.Down:
                    if (PrevPointToolStripButton.Enabled && NextPointToolStripButton.Enabled)
                    {
                        Map.Zoom--;
                        e.Handled = true;
                    }
                    break;
                case Keys.PageUp:
                    // PageUp and PageDown jump to the track's first and last point, but only when
                    // a track is loaded.
                    if (!TrackHelper.IsEmpty())
                    {
                        TrackHelper.SelectStartPoint();
                        e.Handled = true;
                    }
                    break;
                case Keys.PageDown:
                    if (!TrackHelper.IsEmpty())
                    {
                        TrackHelper.SelectStopPoint();
                        e.Handled = true;
                    }
                    break;
                case Keys.R:
                    // Passing null sender and args works only while the reload handler does not
                    // use them.
                    ReloadMapCacheToolStripMenuItem_Click(null, null);
                    e.Handled = true;
                    break;
                case Keys.Escape:
                    // Escape stops playback but does not mark the key as handled.
                    TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
                    break;
                case Keys.End:
                case Keys.Home:
                    break;
            }
        }

        /// <summary>
        /// Обработчик события очистки отметки на карте
        /// </summary>
        private void ClearRulerToolStripButton_Click(object sender, EventArgs e)
        {
            RulerHelper.Clear();
            Map.RedrawMap();
        }

        /// <summary>
        /// Returns true when the range is usable. The range fails, with a warning box, when begin
        /// is after end or when the span exceeds MaxTrackTimeDelta; equal begin and end pass. The
        /// warning quotes only the whole days of the limit, so a limit of 31.5 days is shown as 31.
        /// </summary>
        private bool CheckPELMENIADatesAndShowMessage(DateTime begin, DateTime end)
        {
            string message = null;

            if (begin > end)
                message = Language.Translate("DateStartRouteNotExceedEndDate");
            else if (end - begin > OptForm.Settings.MaxTrackTimeDelta)
                message = string.Format(Language.Translate("DurationSelectedPeriodMask"), OptForm.Settings.MaxTrackTimeDelta.Days); // Длительность выбранного интервала не может превышать {0} суток

            if (message == null)
                return true;

            MessageBox.Show(message, Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Snaps the begin picker down to the start of its minute, so 10:15:42.300 becomes
        /// 10:15:00.000. It then marks the device list as out of date for the new period.
        /// </summary>
        private void PELMENIATime_BeginValueChanged(object sender, EventArgs e)
        {
            if (sender == null || !(sender is DateTimePicker))
                return;
            DateTime val = ((DateTimePicker)sender).Value;
            val = val.AddSeconds(-val.Second).AddMilliseconds(-val.Millisecond);
            ((DateTimePicker)sender).Value = val;
            ur_mulitlist_actual = false;
        }

        private void PELMENIATime_EndValueChanged(object sender, EventArgs e)
        {
            if (sender == null || !(sender is DateTimePicker))
                return;
            DateTime val = ((DateTimePicker)sender).Value;
            // Snaps the end picker up to the last millisecond of its minute, so 10:15:42.300
            // becomes 10:15:59.999 and the whole selected minute is included.
            val = val.AddSeconds(-val.Second).AddSeconds(59).AddMilliseconds(-val.Millisecond).AddMilliseconds(999);
            ((DateTimePicker)sender).Value = val;
            ur_mulitlist_actual = false;
        }

        /// <summary>
        /// Saves the map's back buffer as an image file. The format comes from the selected filter,
        /// not from the typed extension.
        /// </summary>
        private void SaveCurrentMapToFileMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.AddExtension = true;
            sfd.CheckPathExists = true;
            sfd.CheckFileExists = false;
            sfd.DefaultExt = "png";
            sfd.FileName = String.Format("map_{0}", DateTime.Now.ToString("dd.MM.yyyy_HH.mm.ss"));
            sfd.Filter = "Portable Network Graphics (*.png)|*.png|" +
                "Graphics Interchange Format (*.gif)|*.gif|" +
                "Joint Photographic Experts Group (*.jpeg)|*.jpeg|" +
                "Bitmap (*.bmp)|*.bmp";
            sfd.FilterIndex = 1;
            sfd.InitialDirectory = Headers.LastSaveOpenDir;
            sfd.SupportMultiDottedExtensions = true;
            sfd.Title = Language.Translate("SaveMap");
            sfd.ValidateNames = true;
            if (sfd.ShowDialog() != DialogResult.OK)
                return;
            Headers.LastSaveOpenDir = Path.GetDirectoryName(sfd.FileName);

            string fileName = sfd.FileName;
            System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Png;
            // FilterIndex is 1-based and follows the order of the filter string. A mismatched
            // extension is replaced, so "map.jpg" saved with the JPEG filter becomes "map.jpeg".
            // Any other index falls back to PNG.
            switch (sfd.FilterIndex)
            {
                case 1:
                    format = System.Drawing.Imaging.ImageFormat.Png;
                    if (Path.GetExtension(fileName).ToLower() != ".png")
                        fileName = Path.ChangeExtension(fileName, ".png");
                    break;
                case 2:
                    format = System.Drawing.Imaging.ImageFormat.Gif;
                    if (Path.GetExtension(fileName).ToLower() != ".gif")
                        fileName = Path.ChangeExtension(fileName, ".gif");
                    break;
                case 3:
                    format = System.Drawing.Imaging.ImageFormat.Jpeg;
                    if (Path.GetExtension(fileName).ToLower() != ".jpeg")
                        fileName = Path.ChangeExtension(fileName, ".jpeg");
                    break;
                case 4:
                    format = System.Drawing.Imaging.ImageFormat.Bmp;
                    if (Path.GetExtension(fileName).ToLower() != ".bmp")
                        fileName = Path.ChangeExtension(fileName, ".bmp");
                    break;
                default:
                    if (Path.GetExtension(fileName).ToLower() != ".png")
                        fileName = Path.ChangeExtension(fileName, ".png");
                    break;
            }
            Map.SaveBackBufferToFile(fileName, format);
        }

        /// <summary>
        /// Reads the flag from Map. Setting it updates the map, the menu controls and then redraws,
        /// in that order. Any exception is caught and discarded, so a failure partway through
        /// leaves the earlier steps applied.
        /// </summary>
        public bool TSLoadMapsFromNetwork
        {
            get
            {
                return Map.LoadMapsFromNetwork;
            }
            set
            {
                try
                {
                    Map.LoadMapsFromNetwork = value;
                    TSLoadMapFromNetworkButtonSet(value);
                    Map.RedrawMap();
                }
                catch { }
            }
        }

        /// <summary>
        /// Keeps the checkbox state and the enabled state of the cache-reload item in step with the
        /// network flag.
        /// </summary>
        private void TSLoadMapFromNetworkButtonSet(bool chk)
        {
            if (InvokeRequired)
            {
                Invoke(new LoadMapFromNetworkButtonSetDelegate(TSLoadMapFromNetworkButtonSet), new object[] { chk });
                return;
            }
            LoadMapFromInternet.Checked = chk;
            ReloadMapToCacheMenuItem.Enabled = chk;
        }

        /// <summary>
        /// Показать / спрятать прогрессбар
        /// </summary>
        /// <param name="show">Показать панель ?</param>
        public void TSProgressBarShow(bool show, string status_text)
        {
            if (InvokeRequired)
            {
                Invoke(new ProgressBarShowDelegate(TSProgressBarShow), new object[] { show, status_text });
                return;
            }
            if (show)
            {
                MainStatusLabel.Text = status_text;
            }
            else
            {
                MainStatusLabel.Text = Language.Translate("Ready");
            }
            WorkProgressBar.Step = 1;
            WorkProgressBar.Value = 0;
            WorkProgressBar.Visible = show;
            Application.DoEvents();
        }

        /// <summary>
        /// Установить границы прогресбара
        /// </summary>
        public void TSProgressBarSetRange(int min, int max)
        {
            if (InvokeRequired)
            {
                Invoke(new ProgressBarSetRangeDelegate(TSProgressBarSetRange), new object[] { min, max });
                return;
            }
            WorkProgressBar.Minimum = min;
            WorkProgressBar.Maximum = max;
        }

        /// <summary>
        /// Сделать шаг шкалы прогрессбара
        /// </summary>
        public void TSProgressBarStep()
        {
            if (InvokeRequired)
            {
                Invoke(new ProgressBarStepDelegate(TSProgressBarStep));
                return;
            }
            WorkProgressBar.PerformStep();
        }

        /// <summary>
        /// Показать окно сообщения
        /// </summary>
        /// <param name="text">Сообщение</param>
        /// <param name="caption">Заголовок</param>
        /// <param name="buttons">Кнопки</param>
        /// <param name="icon">Иконка</param>
        /// <returns></returns>
        public DialogResult TSMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // On a worker thread, the dialog result is passed back through Invoke's object return
            // value. The form is the owner, so the box stays modal to it.
            if (InvokeRequired)
                return (DialogResult)Invoke(new MessageBoxDelegate(TSMessageBox), new object[] { text, caption, buttons, icon });
            else
                return MessageBox.Show(this, text, caption, buttons, icon);
        }

        /// <summary>
        /// Сделать форму активной
        /// </summary>
        public void TSActivate()
        {
            // Brings the main form to the front, marshalled to the UI thread when needed.
            if (InvokeRequired)
            {
                Invoke(new TSActivateDelegate(TSActivate));
                return;
            }
            else
                Activate();
        }

        /// <summary>
        /// Сделать кнопки перемотки по маршруту доступными/нет
        /// </summary>
        public void TSEnablePrevNextPointButtons(bool enable)
        {
            // Enables or disables the previous/next buttons and both player controls together.
            // MainForm_KeyUp reads these Enabled flags to gate the arrow-key actions.
            if (InvokeRequired)
            {
                Invoke(new TSEnablePrevNextPointButtonsDelegate(TSEnablePrevNextPointButtons), new object[] { enable });
                return;
            }
            PrevPointToolStripButton.Enabled =
                NextPointToolStripButton.Enabled =
                trackPlayerDropDownButton.Enabled =
                trackPlayerSpeedComboBox.Enabled =
                enable;
        }


        /// <summary>
        /// Enables or disables the ruler-clearing menu item and toolbar button together.
        /// </summary>
        public void ts_enable_clear_rule_button(bool enable)
        {
            if (InvokeRequired)
            {
                Invoke(new enable_clear_rule_button(ts_enable_clear_rule_button), new object[] { enable });
                return;
            }
            ClearRulerMenuItem.Enabled = ClearRulerToolStripButton.Enabled = enable;
        }

        /// <summary>
        /// Установить текст в строке состояния отображения трека
        /// </summary>
        /// <param name="message"></param>
        public void setTopMessageLabelText(string message, bool warning)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTopMessageLabelTextDelegate(setTopMessageLabelText), new object[] { message, warning });
                return;
            }
            trackPointsInfo.Text = message;
            trackPointsInfo.ForeColor = warning ? Color.Blue : Color.Black;
            Application.DoEvents();
        }

        public void setTopMessageLabelText(string message)
        {
            // Plain messages are never shown as warnings.
            setTopMessageLabelText(message, false);
        }


        /// <summary>
        /// Sets the minimum allowed dates before restoring both pickers from the INI file. If
        /// ReadDateTime returns its DateTime.MinValue default, that value is below MinDate, so the
        /// assignment throws and the catch falls back to the last-day period.
        /// </summary>
        private void PELMENIA02LoadSettings()
        {
            PELMENIA02TrackBeginTime.MinDate = drarorio.ur_time.URTimeToUTCDateTime(drarorio.ur_time.MIN_UR_CORRECT_TIME);
            PELMENIA02TrackEndTime.MinDate = drarorio.ur_time.URTimeToUTCDateTime(drarorio.ur_time.MIN_UR_CORRECT_TIME);
            try
            {
                PELMENIA02TrackEndTime.Value = Headers.INIFile.ReadDateTime("pelmenia02_track_end_time", DateTime.MinValue);
                PELMENIA02TrackBeginTime.Value = Headers.INIFile.ReadDateTime("pelmenia02_track_begin_time", DateTime.MinValue);
            }
            catch
            {
                PELMENIA02LastDayToolStripButton_Click(null, null);
            }
        }

        /// <summary>
        /// Writes the same INI keys that PELMENIA02LoadSettings reads.
        /// </summary>
        private void PELMENIA02SaveSettings()
        {
            Headers.INIFile.WriteDateTime("pelmenia02_track_end_time", PELMENIA02TrackEndTime.Value);
            Headers.INIFile.WriteDateTime("pelmenia02_track_begin_time", PELMENIA02TrackBeginTime.Value);
        }

        /// <summary>
        /// Without a database connection the menu item is disabled and nothing else happens.
        /// Otherwise, after the admin check, the search command is queued only when a free device
        /// ID exists. A false result from CommandListAddCommand is reported as a pending earlier
        /// request.
        /// </summary>
        private void SearchNewUR02DevicesMenuItem_Click(object sender, EventArgs e)
        {
            if (!Ur02DataBase.IsConnected())
            {
                SearchNewUR02DevicesMenuItem.Enabled = false;
                return;
            }
            if (!Headers.CheckAdminMode(true))
                return;

            string message = null;
            MessageBoxIcon icon = MessageBoxIcon.Asterisk;
            if (Ur02DataBase.FindFreeDeviceID() == -1)
            {
                message = Language.Translate("DatabaseNoRemainingDivecesId");
                icon = MessageBoxIcon.Warning;
            }
            else if (!Ur02DataBase.CommandListAddCommand("search new device", "root"))
            {
                message = Language.Translate("PreviousRequestNotProcessedServer"); // Предыдущий запрос ещё не был обработан сервером!
                icon = MessageBoxIcon.Warning;
            }
            else
            {
                message = Language.Translate("RequestSearchNewDevices");
            }
            MessageBox.Show(message, Headers.ProductName, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Same flow as the new-device search but with no free-ID check, because searching for lost
        /// devices does not allocate an ID.
        /// </summary>
        private void SearchLostUR02DevicesMenuItem_Click(object sender, EventArgs e)
        {
            if (!Ur02DataBase.IsConnected())
            {
                SearchLostUR02DevicesMenuItem.Enabled = false;
                return;
            }
            if (!Headers.CheckAdminMode(true))
                return;

            string message = null;
            MessageBoxIcon icon = MessageBoxIcon.Asterisk;
            if (!Ur02DataBase.CommandListAddCommand("search lost devices", "root"))
            {
                message = Language.Translate("PreviousRequestNotProcessedServer"); // Предыдущий запрос ещё не был обработан сервером!
                icon = MessageBoxIcon.Warning;
            }
            else
            {
                message = Language.Translate("RequestSearchLostDevice");
            }
            MessageBox.Show(message, Headers.ProductName, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Returns the selected multilist item's data cast to ur02device_data, or null when nothing
        /// is selected. An item carrying data of another type makes the cast throw.
        /// </summary>
        public ur02device_data get_ur02selected_device_data()
        {
            if (ur02Multilist.SelectedItem == null)
                return null;
            return (ur02device_data)ur02Multilist.SelectedItem.data;
        }

        /// <summary>
        /// Cancels the context menu when no device is selected, so its items only open for a real
        /// device.
        /// </summary>
        private void UR02ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (get_ur02selected_device_data() == null)
                e.Cancel = true;
        }

        private void UR02PropertiesMenuItem_Click(object sender, EventArgs e)
        {
            ur02device_data device = get_ur02selected_device_data();
            // The null check still guards against the selection changing between the menu opening
            // and the click.
            if (device == null)
                return;
            UR02DevicePropertiesForm.ShowForm(device);
        }
    }
}
