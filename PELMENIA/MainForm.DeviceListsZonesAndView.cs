/*
 * Handles the UR02 and UR03 device tabs of the main window: choosing a device and a time window,
 * loading its GPS track onto the map, stepping the window by hour or day, and deleting devices
 * after two confirmations. The UR03 side also keeps the saved time window in the INI file and
 * manages a draggable real-time tracking panel. Zone editing, the track player, fuel calibration
 * and the View menu are wired here as thin handlers that pass work to GlobalZoneHelper,
 * TrackHelper and Db. The time-step buttons clear the shared ur_mulitlist_actual flag, so the next
 * mouse-up on either device list reloads the track even if the selection has not changed.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Globalization;
using System.ComponentModel;
using drarorio;

namespace PELMENIA
{
    public partial class MainForm : Form, IMessageFilter
    {
        /// <summary>
        /// Deletes the selected UR02 device. Both prompts default to the second button (No), so
        /// pressing Enter cancels. The device object is read before deletion, so its name and ID
        /// are still available for the final message after the database row is gone.
        /// </summary>
        private void UR02DeleteMenuItem_Click(object sender, EventArgs e)
        {
            if (!Headers.CheckAdminMode(true)) return;
            ur02device_data device = get_ur02selected_device_data();
            if (device == null) return;
            // The string from Translate is used as a format string with the ID appended.
            // Placeholder {0} receives device_id and {1} receives device_name.
            DialogResult answer = MessageBox.Show(string.Format(Language.Translate("DoYouWantToRemoveDeviceUR02") + "ID: {0}\t", device.device_id, device.device_name), Language.Translate("DeletingDeviceUR02"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (answer != DialogResult.Yes) return;
            answer = MessageBox.Show(Language.Translate("IfDeleteDeviceAllSavedRoutesBeDeleted"), Language.Translate("Warning") + "!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (answer != DialogResult.Yes) return;

            // The database delete runs before the lists are rebuilt with deviceListsUpdate, so the
            // rebuilt list no longer shows the device.
            Ur02DataBase.DeleteDevice(device.device_id);
            deviceListsUpdate (false);
            MessageBox.Show(string.Format(Language.Translate("DeviceSuccessfullyRemovedUR02"), device.device_name, device.device_id), Language.Translate("DeletingDeviceUR02"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

		/// <summary>
		/// A left button release always reloads the track. Any other button reloads only when the
		/// list is marked stale or the selection index differs from the one stored at the last
		/// mouse-up. After either branch the list is marked current and the index is stored, so a
		/// second right-click on the same row does not reload.
		/// </summary>
		private void ur02multilist_on_mouse_up (object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left) UR02ShowTrackMenuItem_Click (null, null);
			else if (ur_mulitlist_actual == false || ur02Multilist.SelectedIndex != ur02_multilist_position_previous) 
				UR02ShowTrackMenuItem_Click (null, null);
			ur_mulitlist_actual = true;
			ur02_multilist_position_previous = ur02Multilist.SelectedIndex;
		}

        /// <summary>
        /// The date range is checked before the device, so an invalid range shows its message even
        /// when no device is selected. Track colour and width are stored per device ID, and they
        /// are applied to the map and to the configuration controls before the track is set.
        /// </summary>
        private void UR02ShowTrackMenuItem_Click (object sender, EventArgs e)
        {
            if (!CheckPELMENIADatesAndShowMessage(PELMENIA02TrackBeginTime.Value, PELMENIA02TrackEndTime.Value)) return;
            ur02device_data device = get_ur02selected_device_data();
            if (device == null) return;

            Color trackColor = LoadTrackConfigurationColor(device.device_id);
            ConfigurationTrackColor.BackColor = trackColor;
            Map.SetTrackColor(trackColor);
            float trackWidth = LoadTrackConfigurationWidth(device.device_id);
            Map.SetTrackWidth(trackWidth);
            ConfigurationTrackWidth.Text = string.Format("{0}", trackWidth);

            uint incorrectPointsCount = 0;
            // The rejected-point count comes out of GetGPSData through the ref parameter. It is
            // set only during this call, so it must be read after it.
            TrackHelper.SetUR02Track (Ur02DataBase.GetGPSData(device.device_id, PELMENIA02TrackBeginTime.Value, PELMENIA02TrackEndTime.Value, ref incorrectPointsCount), device.device_id, device.device_name, PELMENIA02TrackBeginTime.Value, PELMENIA02TrackEndTime.Value);

            // The track configuration panel is shown only when the loaded track has points.
            ConfigurationTrackVisible(!TrackHelper.IsEmpty());

            // The warning appears only when more than five points were rejected. For example, 3
            // rejected points load silently and 6 show the message.
            if (incorrectPointsCount != 0 && 5 < incorrectPointsCount)
                TSMessageBox(string.Format(Language.Translate("RouteFoundInvalidDataSequence"), incorrectPointsCount), Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void UR02ShowTrackReportMenuItem_Click(object sender, EventArgs e)
        {
            ReportUtil.GenerateReport();
        }

        /// <summary>
        /// Moves both ends of the window back one day, which keeps its length. If either end would
        /// fall below its picker's MinDate, neither picker is changed and no reload happens.
        /// Clearing ur_mulitlist_actual makes the next non-left mouse-up on the list reload as
        /// well.
        /// </summary>
        private void PELMENIA02PrevDayToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA02TrackBeginTime.Value.AddDays(-1);
            DateTime newEndTime = PELMENIA02TrackEndTime.Value.AddDays(-1);
            if (newBeginTime < PELMENIA02TrackBeginTime.MinDate || newEndTime < PELMENIA02TrackEndTime.MinDate) return;
            PELMENIA02TrackBeginTime.Value = newBeginTime;
            PELMENIA02TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR02ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// Mirror of the previous-day step: both ends move forward one day, and the step is refused
        /// as a whole if either end would pass MaxDate.
        /// </summary>
        private void PELMENIA02NextDayToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA02TrackBeginTime.Value.AddDays(1);
            DateTime newEndTime = PELMENIA02TrackEndTime.Value.AddDays(1);
            if (newBeginTime > PELMENIA02TrackBeginTime.MaxDate || newEndTime > PELMENIA02TrackEndTime.MaxDate) return;
            PELMENIA02TrackBeginTime.Value = newBeginTime;
            PELMENIA02TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR02ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// Same as the previous-day step, with a one-hour shift. Example: 10:00–18:00 becomes
        /// 09:00–17:00.
        /// </summary>
        private void PELMENIA02PrevHourToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA02TrackBeginTime.Value.AddHours(-1);
            DateTime newEndTime = PELMENIA02TrackEndTime.Value.AddHours(-1);
            if (newBeginTime < PELMENIA02TrackBeginTime.MinDate || newEndTime < PELMENIA02TrackEndTime.MinDate) return;
            PELMENIA02TrackBeginTime.Value = newBeginTime;
            PELMENIA02TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR02ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// One-hour forward shift, refused as a whole if either end would pass MaxDate.
        /// </summary>
        private void PELMENIA02NextHourToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA02TrackBeginTime.Value.AddHours(1);
            DateTime newEndTime = PELMENIA02TrackEndTime.Value.AddHours(1);
            if (newBeginTime > PELMENIA02TrackBeginTime.MaxDate || newEndTime > PELMENIA02TrackEndTime.MaxDate) return;
            PELMENIA02TrackBeginTime.Value = newBeginTime;
            PELMENIA02TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR02ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// Builds today's window by subtracting the current minutes and hours. Seconds and smaller
        /// parts are kept, so at 14:37:22 the window is 00:00:22 to 23:59:22. Only MinDate is
        /// checked here.
        /// </summary>
        private void PELMENIA02LastDayToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = DateTime.Now;
            newBeginTime = newBeginTime.AddMinutes(-newBeginTime.Minute);
            newBeginTime = newBeginTime.AddHours(-newBeginTime.Hour);
            DateTime newEndTime = newBeginTime.AddHours(23).AddMinutes(59);
            if (newBeginTime < PELMENIA02TrackBeginTime.MinDate || newEndTime < PELMENIA02TrackEndTime.MinDate) return;
            PELMENIA02TrackBeginTime.Value = newBeginTime;
            PELMENIA02TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR02ShowTrackMenuItem_Click(null, null);
        }
    
        //------------------------------------UR02-----


		//-------UR03------
        private void PELMENIA03LoadSettings()
        {
            // MinDate is set before any Value is assigned, so values read from the INI file are
            // checked against the lower limit.
            PELMENIA03TrackBeginTime.MinDate = ur_time.URTimeToUTCDateTime(ur_time.MIN_UR_CORRECT_TIME);
            PELMENIA03TrackEndTime.MinDate = ur_time.URTimeToUTCDateTime(ur_time.MIN_UR_CORRECT_TIME);
            try
            {
                // Multi-user mode and single-user mode keep their windows under separate INI keys.
                // Load and save must choose the same pair, so this condition has to match
                // PELMENIA03SaveSettings.
                if (OptForm.Settings.IsUr03MultiUserMode)
                {
                    PELMENIA03TrackBeginTime.Value = Headers.INIFile.ReadDateTime("pelmenia03_v2_track_begin_time", DateTime.MinValue);
                    PELMENIA03TrackEndTime.Value = Headers.INIFile.ReadDateTime("pelmenia03_v2_track_end_time", DateTime.MinValue);
                }
                else
                {
                    PELMENIA03TrackBeginTime.Value = Headers.INIFile.ReadDateTime("pelmenia03_track_begin_time", DateTime.MinValue);
                    PELMENIA03TrackEndTime.Value = Headers.INIFile.ReadDateTime("pelmenia03_track_end_time", DateTime.MinValue);
                }
            }
            catch
            {
                 // A failed read, or a stored value outside the picker's range (the
                 // DateTime.MinValue default is below MinDate), makes the picker throw. In that
                 // case the window falls back to today, which also triggers a track load for the
                 // selected UR03 device.
                 PELMENIA03LastDayToolStripButton_Click(null, null);
            }
        }

        /// <summary>
        /// Writes to the same key pair that PELMENIA03LoadSettings reads for the current mode.
        /// </summary>
        private void PELMENIA03SaveSettings()
        {
            if (OptForm.Settings.IsUr03MultiUserMode)
            {
                Headers.INIFile.WriteDateTime("pelmenia03_v2_track_begin_time", PELMENIA03TrackBeginTime.Value);
                Headers.INIFile.WriteDateTime("pelmenia03_v2_track_end_time", PELMENIA03TrackEndTime.Value);
            }
            else
            {
                Headers.INIFile.WriteDateTime("pelmenia03_track_begin_time", PELMENIA03TrackBeginTime.Value);
                Headers.INIFile.WriteDateTime("pelmenia03_track_end_time", PELMENIA03TrackEndTime.Value);
            }
        }

        /// <summary>
        /// UR03 copy of the UR02 previous-day step. It is refused as a whole if either end would
        /// drop below MinDate, and it reloads the UR03 track.
        /// </summary>
        private void PELMENIA03PrevDayToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA03TrackBeginTime.Value.AddDays(-1);
            DateTime newEndTime = PELMENIA03TrackEndTime.Value.AddDays(-1);
            if (newBeginTime < PELMENIA03TrackBeginTime.MinDate || newEndTime < PELMENIA03TrackEndTime.MinDate) return;
            PELMENIA03TrackBeginTime.Value = newBeginTime;
            PELMENIA03TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR03ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// UR03 next-day step, refused as a whole if either end would pass MaxDate.
        /// </summary>
        private void PELMENIA03NextDayToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA03TrackBeginTime.Value.AddDays(1);
            DateTime newEndTime = PELMENIA03TrackEndTime.Value.AddDays(1);
            if (newBeginTime > PELMENIA03TrackBeginTime.MaxDate || newEndTime > PELMENIA03TrackEndTime.MaxDate) return;
            PELMENIA03TrackBeginTime.Value = newBeginTime;
            PELMENIA03TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR03ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// UR03 previous-hour step with the same all-or-nothing MinDate check.
        /// </summary>
        private void PELMENIA03PrevHourToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA03TrackBeginTime.Value.AddHours(-1);
            DateTime newEndTime = PELMENIA03TrackEndTime.Value.AddHours(-1);
            if (newBeginTime < PELMENIA03TrackBeginTime.MinDate || newEndTime < PELMENIA03TrackEndTime.MinDate) return;
            PELMENIA03TrackBeginTime.Value = newBeginTime;
            PELMENIA03TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR03ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// UR03 next-hour step with the same all-or-nothing MaxDate check.
        /// </summary>
        private void PELMENIA03NextHourToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = PELMENIA03TrackBeginTime.Value.AddHours(1);
            DateTime newEndTime = PELMENIA03TrackEndTime.Value.AddHours(1);
            if (newBeginTime > PELMENIA03TrackBeginTime.MaxDate || newEndTime > PELMENIA03TrackEndTime.MaxDate) return;
            PELMENIA03TrackBeginTime.Value = newBeginTime;
            PELMENIA03TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR03ShowTrackMenuItem_Click(null, null);
        }

        /// <summary>
        /// Same today window as the UR02 version: minutes and hours are removed, seconds are kept,
        /// the end is 23:59 later and only MinDate is checked.
        /// </summary>
        private void PELMENIA03LastDayToolStripButton_Click(object sender, EventArgs e)
        {
            DateTime newBeginTime = DateTime.Now;
            newBeginTime = newBeginTime.AddMinutes(-newBeginTime.Minute);
            newBeginTime = newBeginTime.AddHours(-newBeginTime.Hour);
            DateTime newEndTime = newBeginTime.AddHours(23).AddMinutes(59);
            if (newBeginTime < PELMENIA03TrackBeginTime.MinDate || newEndTime < PELMENIA03TrackEndTime.MinDate) return;
            PELMENIA03TrackBeginTime.Value = newBeginTime;
            PELMENIA03TrackEndTime.Value = newEndTime;
			ur_mulitlist_actual = false;
            UR03ShowTrackMenuItem_Click(null, null);
        }

        public MultilistItem get_ur03selected_item()
        {
            return ur03Multilist.SelectedItem;
        }

        /// <summary>
        /// Returns null when nothing is selected. Otherwise the item's data is cast to Ur03Device,
        /// so every item in ur03Multilist is expected to carry one.
        /// </summary>
        public Ur03Device get_ur03selected_device_data()
        {
            if (ur03Multilist.SelectedItem == null)
                return null;
            return (Ur03Device)ur03Multilist.SelectedItem.data;
        }

        /// <summary>
        /// Cancels the menu when no device is selected. The tracking item is enabled only for
        /// devices in real-time mode, and its text changes to match. Its check mark shows whether
        /// the item is already in the tracking helper, and UR03TrackingModeMenuItem_Click relies on
        /// that mark to decide between add and remove.
        /// </summary>
        private void UR03ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            Ur03Device device = get_ur03selected_device_data();
            if (device == null)
            {
                e.Cancel = true;
                return;
            }
            MultilistItem item = get_ur03selected_item();
            UR03TrackingModeMenuItem.Enabled = device.UsrConfig.IsRealTimeMode();
            UR03TrackingModeMenuItem.Text = UR03TrackingModeMenuItem.Enabled ? Language.Translate("MonitorDevice") : Language.Translate("MonitorDeviceTurnRealTime");
            UR03TrackingModeMenuItem.Checked = Ur03TrackingHelper.device_exist(item);
        }

        /// <summary>
        /// Same flow as the UR02 track load, keyed by IMEI instead of device ID. Any nonzero count
        /// of rejected points is reported, with no threshold.
        /// </summary>
        private void UR03ShowTrackMenuItem_Click(object sender, EventArgs e)
        {
            if (!CheckPELMENIADatesAndShowMessage(PELMENIA03TrackBeginTime.Value, PELMENIA03TrackEndTime.Value)) return;

            Ur03Device device = get_ur03selected_device_data();
            if (device == null) return;

            Color trackColor = LoadTrackConfigurationColor(device.Imei);
            ConfigurationTrackColor.BackColor = trackColor;
            Map.SetTrackColor(trackColor);
            float trackWidth = LoadTrackConfigurationWidth(device.Imei);
            Map.SetTrackWidth(trackWidth);
            ConfigurationTrackWidth.Text = string.Format("{0}", trackWidth);

            uint incorrectPointsCount = 0; 
            TrackHelper.SetUR03Track (Db.Ur03DataBase.GetGPSData(device.Imei, PELMENIA03TrackBeginTime.Value, PELMENIA03TrackEndTime.Value, ref incorrectPointsCount), device.Imei, device.Name, PELMENIA03TrackBeginTime.Value, PELMENIA03TrackEndTime.Value);

            ConfigurationTrackVisible(!TrackHelper.IsEmpty());

            if (incorrectPointsCount != 0)
                Program.incorrectPointsMessage(incorrectPointsCount);
        }

		/// <summary>
		/// Same mouse-up rule as the UR02 list. It shares the ur_mulitlist_actual flag but keeps
		/// its own previous index.
		/// </summary>
		private void ur03multilist_on_mouse_up(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left) UR03ShowTrackMenuItem_Click(null, null);
			else if (ur_mulitlist_actual == false || ur03Multilist.SelectedIndex != ur03_multilist_position_previous)
				UR03ShowTrackMenuItem_Click(null, null);
			ur_mulitlist_actual = true;
			ur03_multilist_position_previous = ur03Multilist.SelectedIndex;
		}

        private void UR03ShowTrackReportMenuItem_Click(object sender, EventArgs e)
        {
            ReportUtil.GenerateReport();
        }

        /// <summary>
        /// Only the IMEI is appended through {1}; the device name is passed as {0} for the
        /// translated text to use.
        /// </summary>
        private void UR03DeleteMenuItem_Click(object sender, EventArgs e)
        {
            if (!Headers.CheckAdminMode(true)) return;
            Ur03Device device = get_ur03selected_device_data();
            if (device == null) return;

            DialogResult answer = MessageBox.Show(string.Format(Language.Translate("DoYouWantToRemoveDeviceUR03") + "IMEI: {1}\t", device.Name, device.Imei.ToString()), Language.Translate("DeletingDeviceUR03"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (answer != DialogResult.Yes) return;

            answer = MessageBox.Show(Language.Translate("IfDeleteDeviceAllSavedRoutesBeDeleted"), Language.Translate("Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (answer != DialogResult.Yes) return;
            // The device is removed from real-time tracking before its database rows are deleted
            // and the lists are rebuilt.
            Ur03TrackingHelper.device_delete(device);
            
            Db.Ur03DataBase.DeleteDevice(device.Imei);
            deviceListsUpdate(false);
            MessageBox.Show(string.Format(Language.Translate("DeviceSuccessfullyRemovedUR03"),
                device.Name, device.Imei.ToString()),
                Language.Translate("DeletingDeviceUR03"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void UR03PropertiesMenuItem_Click(object sender, EventArgs e)
        {
            Ur03Device device = get_ur03selected_device_data();
            if (device == null) return;
            UR03DevicePropertiesForm.ShowForm(device);
        }

        /// <summary>
        /// Works as a toggle based on the check mark set when the menu opened: an unchecked item
        /// adds the device to tracking, and a checked one removes it.
        /// </summary>
        private void UR03TrackingModeMenuItem_Click(object sender, EventArgs e)
        {
            MultilistItem item = get_ur03selected_item();
            if (item == null) return;
            if (!UR03TrackingModeMenuItem.Checked)
                Ur03TrackingHelper.device_add(item);
            else
                Ur03TrackingHelper.device_delete(get_ur03selected_device_data());
        }

        /// <summary>
        /// Drag handler for the tracking panel. m_start_location is the grab point within the
        /// title, recorded on mouse down. Each move shifts the panel by how far the cursor has
        /// moved from that point, then clamps the result through UR03TrackingPanelSetLocation.
        /// </summary>
        private void UR03TrackingPanelTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point newLocationPanel = new Point(UR03TrackingPanel.Location.X + e.X - m_start_location.X, UR03TrackingPanel.Location.Y + e.Y - m_start_location.Y);
                UR03TrackingPanelSetLocation(newLocationPanel);
            }
        }

        private void UR03TrackingPanelTitle_MouseDown(object sender, MouseEventArgs e)
        {
            m_start_location = e.Location;
        }

        /// <summary>
        /// Keeps the panel inside the map with a 5-pixel margin. With an 800×600 map and a 200×100
        /// panel, X is held to 5..595 and Y to 5..495. The right and bottom limits are applied
        /// last, so they win when the panel is larger than the map.
        /// </summary>
        public void UR03TrackingPanelSetLocation(Point location)
        {
            int gabarit = 5;
            if (location.X < gabarit) location.X = gabarit;
            if (location.Y < gabarit) location.Y = gabarit;
            int right_limit = MapPictureBox.Size.Width - UR03TrackingPanel.Size.Width - gabarit;
            int bottom_limit = MapPictureBox.Size.Height - UR03TrackingPanel.Size.Height - gabarit;
            if (location.X > right_limit) location.X = right_limit;
            if (location.Y > bottom_limit) location.Y = bottom_limit;
            UR03TrackingPanel.Location = location;
        }

        /// <summary>
        /// Does nothing unless tracking mode is on. Otherwise it refreshes GPS data from the
        /// database before jumping to the point, so the jump and the info display use current
        /// positions.
        /// </summary>
        private void ur03tracking_multilist_on_select(object sender, multilist_item_event e)
        {
            if (Ur03TrackingHelper.tracking_mode_enabled())
            {
                Ur03TrackingHelper.update_gps_data_from_db();
                Ur03TrackingHelper.jump_to_selected_point(true);
                ShowInfoUr03Tracking();
            }
        }

        /// <summary>
        /// Suppresses the tracking list menu when no row is selected.
        /// </summary>
        private void UR03TrackingMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ur03tracking_multilist.SelectedItem == null)
                e.Cancel = true;
        }

        /// <summary>
        /// Items without data are ignored; otherwise the data is cast to Ur03Device and removed
        /// from tracking.
        /// </summary>
        private void UR03StopTrakingMenuItem_Click(object sender, EventArgs e)
        {
            MultilistItem item = ur03tracking_multilist.SelectedItem;
            if (item == null || item.data == null) return;
            Ur03TrackingHelper.device_delete((Ur03Device)item.data);
        }

        private void AddZoneListMenuItem_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.AddZone();
        }

        private void EditZoneMenuItem_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.EditSelectedZone();
        }

        private void DeleteZoneMenuItem_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.DeleteSelectedZone();
        }

        /// <summary>
        /// Edit and Delete are shown only while a zone is selected, so both handlers can act on the
        /// selection.
        /// </summary>
        private void zoneListContextMenu_Opening(object sender, CancelEventArgs e)
        {
            EditZoneMenuItem.Visible = DeleteZoneMenuItem.Visible = GlobalZoneHelper.zoneHelper.SelectedZoneIsExist;
        }

        private void endZoneEditButton_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.DisableEditMode();
        }

        /// <summary>
        /// While a zone is being edited, the zone list is disabled so the selection cannot change
        /// under the editor. The edit panel and the zone-edit mouse mode follow the same flag, and
        /// the map is redrawn to show or hide the edit state.
        /// </summary>
        private void zoneHelper_ZoneEditModeEvent(bool enabled)
        {
            zoneListView.Enabled = !enabled;
            Program.MF.editedZonePanel.Visible = enabled;
            MapMouseMode = enabled ? MAP_MOUSE_MODE.ZONE_EDIT : MAP_MOUSE_MODE.DEFAULT;
            Map.RedrawMap();
        }

        /// <summary>
        /// Removes all control points of the zone being edited, after confirmation.
        /// SelectedPointIndex is reset to -1 because the old index would point into the now empty
        /// list.
        /// </summary>
        private void clearEditedZoneButton_Click(object sender, EventArgs e)
        {
            Zone zone = GlobalZoneHelper.zoneHelper.EditedZone;
            if (zone == null) return;

            DialogResult answer = MessageBox.Show(string.Format("{0} \"{1}\" ?\t", Language.Translate("ResetControlPoints"), zone.Name), _clearZoneMessageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer != DialogResult.Yes)
                return;

            zone.WgsPoints.Clear();
            GlobalZoneHelper.zoneHelper.SelectedPointIndex = -1;
            Map.RedrawMap();
        }

        private void zoneListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.JumpToSelectedZone();
        }

        /// <summary>
        /// Add-point and delete-point are enabled or disabled together.
        /// </summary>
        private void zoneHelper_AddNewOrDeletePointEnableEvent(bool enabled)
        {
            AddNewPointZoneEditButton.Enabled = enabled;
            DeletePointZoneEditButton.Enabled = enabled;
        }

        private void AddNewPointZoneEditButton_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.InsertNewWGSPoint();
        }

        private void DeletePointZoneEditButton_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.DeleteSelectedPoint();
        }

        private void ExportZonesMenuItem_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.ExportZones();
        }

        private void ImportZonesMenuItem_Click(object sender, EventArgs e)
        {
            GlobalZoneHelper.zoneHelper.ImportZones();
        }

        /// <summary>
        /// Playing from the start resets the direction to forward first. Unchecking the item runs
        /// its CheckedChanged handler when it was checked. The player is then moved to the start
        /// point before playback begins.
        /// </summary>
        private void startPlayTrackMenuItem_Click(object sender, EventArgs e)
        {
            backDirectionPlayTrackMenuItem.Checked = false;
            TrackHelper.SelectStartPoint();
            TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Play);
        }

        /// <summary>
        /// Starts playback from the player's current point without moving it.
        /// </summary>
        private void startCurPosPlayTrackMenuItem_Click(object sender, EventArgs e)
        {
            TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Play);
        }

        private void stopPlayTrackMenuItem_Click(object sender, EventArgs e)
        {
            TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
        }

        private delegate void updatePlayTrackMenuItemsStateDelegate(bool trackPlayerInProgress);
        /// <summary>
        /// The player state can change off the UI thread, so the call is re-posted through Invoke
        /// and runs again on the UI thread. When the stop item already matches the requested state,
        /// nothing is changed.
        /// </summary>
        private void updatePlayTrackMenuItemsState(bool trackPlayerInProgress)
        {
            if (this.InvokeRequired)
            {
                Delegate d = new updatePlayTrackMenuItemsStateDelegate(updatePlayTrackMenuItemsState);
                this.Invoke(d, new object[] { trackPlayerInProgress } );
                return;
            }

            if (stopPlayTrackMenuItem.Enabled == trackPlayerInProgress) return;

            // Start items and stop item are kept opposite. The toolbar icon is green while
            // playing.
            startPlayTrackMenuItem.Enabled = startCurPosPlayTrackMenuItem.Enabled = !trackPlayerInProgress;
            stopPlayTrackMenuItem.Enabled = trackPlayerInProgress;
            trackPlayerDropDownButton.Image = trackPlayerInProgress ? PELMENIA.Properties.Resources.Movies_005_green : PELMENIA.Properties.Resources.Movies_005;
        }

        /// <summary>
        /// Every state other than Stop counts as in progress.
        /// </summary>
        private void TrackHelper_OnChangedTrackPlayerState(TrackHelper.TrackPlayerState trackPlayerState)
        {
            updatePlayTrackMenuItemsState(TrackHelper.TrackPlayerState.Stop != trackPlayerState);
        }

        /// <summary>
        /// setTrackPlayerState returns the state it replaced. The player is stopped, the direction
        /// is changed, and then the earlier state (playing or stopped) is restored.
        /// </summary>
        private void backDirectionPlayTrackMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            TrackHelper.TrackPlayerState previousTrackPlayerState = TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
            TrackHelper.setTrackPlayerDirection(backDirectionPlayTrackMenuItem.Checked ? TrackHelper.TrackPlayerDirection.Backward : TrackHelper.TrackPlayerDirection.Forward);
            TrackHelper.setTrackPlayerState(previousTrackPlayerState);
        }

        /// <summary>
        /// The text is read as seconds per step and stored in milliseconds, so "0.5" gives a
        /// timeout of 500. It is parsed with the invariant culture, so the decimal separator is
        /// always a dot. If the text is empty or does not parse, the timeout keeps its old value.
        /// The player is stopped around the change and its earlier state is restored.
        /// </summary>
        private void trackPlayerSpeedComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            TrackHelper.TrackPlayerState previousTrackPlayerState = TrackHelper.setTrackPlayerState(TrackHelper.TrackPlayerState.Stop);
            float newTrackPlayerSpeed = 1;
            if (!string.IsNullOrEmpty(trackPlayerSpeedComboBox.Text) && float.TryParse(trackPlayerSpeedComboBox.Text, NumberStyles.Currency, CultureInfo.InvariantCulture, out newTrackPlayerSpeed))
                TrackHelper.TrackPlayerTimeout = (int)(newTrackPlayerSpeed * 1000);

            TrackHelper.setTrackPlayerState(previousTrackPlayerState);
            // Moves focus from the combo box back to the map.
            MapPictureBox.Select();
        }

        /// <summary>
        /// Edits the fuel calibration table for the device whose track is loaded. The connection is
        /// dropped and reopened so the edit starts on a new connection. The finally block
        /// disconnects on every exit from the try, including a cancelled dialog. In that case
        /// isSuccess stays false and no message is shown.
        /// </summary>
        private void editFuelCalTableMenuItem_Click(object sender, EventArgs e)
        {
            if (!Headers.CheckAdminMode(true))
                return;

            if (!TrackHelper.IsSelectedDeviceExist())
            {
                TSMessageBox(Language.Translate("NotSelectedDevice"), Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            Db.FuelCalibration.Disconnect();

            if (!Db.FuelCalibration.AutoConnect())
            {
                TSMessageBox(Language.Translate("UnableSychronizeCalibrationData"), Language.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            bool isSuccess = false;

            try
            {
                List<Point> calibrationData;
                string deviceIndentification;
                // UR03 devices are keyed by IMEI and UR02 devices by ID. The same key is used for
                // reading and for writing back.
                if (TrackHelper.IsUR03Track)
                {
                    deviceIndentification = string.Format("{0}, IMEI {1}", TrackHelper.CurrentDeviceName, TrackHelper.CurrentDeviceIMEI);
                    calibrationData = Db.FuelCalibration.GetCalData(TrackHelper.CurrentDeviceIMEI);
                }
                else
                {
                    deviceIndentification = string.Format("{0}, ID {1}", TrackHelper.CurrentDeviceName, TrackHelper.CurrentDeviceID);
                    calibrationData = Db.FuelCalibration.GetCalData(TrackHelper.CurrentDeviceID);
                }

                // The list is passed by reference. Whatever calibrationData refers to after the
                // dialog closes with OK is what gets saved.
                using (FormCalibrationFuel formCalibrationFuel = new FormCalibrationFuel(deviceIndentification, ref calibrationData))
                {
                    if (formCalibrationFuel.ShowDialog(this) != DialogResult.OK)
                        return;
                    if (TrackHelper.IsUR03Track)
                    {
                        Db.FuelCalibration.SetCalData(TrackHelper.CurrentDeviceIMEI, calibrationData);
                    }
                    else
                    {
                        Db.FuelCalibration.SetCalData(TrackHelper.CurrentDeviceID, calibrationData);
                    }
                }

                isSuccess = true;
            }
            catch (Exception ex)
            {
                // Any exception from reading, the dialog or saving ends here with its message
                // appended. The finally block still disconnects afterwards.
                TSMessageBox(Language.Translate("UnableSynchronizeCalibrationData") + ex.Message, Language.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Db.FuelCalibration.Disconnect();
            }

           if (isSuccess)
                TSMessageBox(Language.Translate("CalibrationDataSuccessfullySynchronized"), Language.Translate("Success"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

		private void PELMENIATrackTime_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter (character 13) in a time picker reloads the track for the active tab, UR02 or
			// UR03; other tabs only swallow the key.
			if (e.KeyChar == 13)
			{
				if (MainTabControl.SelectedTab == PELMENIA02TabPage)
				{
					UR02ShowTrackMenuItem_Click(null, null);
				}
                else if (MainTabControl.SelectedTab == PELMENIA03TabPage)
                {
                    UR03ShowTrackMenuItem_Click(null, null);
                }
                // Marks Enter as handled on every tab, so the picker does not process it further.
                e.Handled = true;
			}
		}

        /// <summary>
        /// Only a redraw is needed; the map reads the option when it draws.
        /// </summary>
        private void UR03ShowingInfoNearDevice_Click(object sender, EventArgs e)
        {
            Map.RedrawMap();
        }

        private void SelectedPointInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new modeless window opens on each click.
            forms.SelectedPointInfoForm infoForm = new forms.SelectedPointInfoForm();
            infoForm.Show();
        }

        /// <summary>
        /// Checks every View item except Reset itself, then shows the panels and the status bar
        /// directly. The layout is then visible even if an item's Checked state did not change.
        /// </summary>
        private void ViewReset_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem menuItem in ViewMenuItem.DropDownItems)
            {
                if (menuItem != ViewReset) menuItem.Checked = true;
            }
            ViewResetConfigurationBar();
        }

        /// <summary>
        /// Panel1Collapsed and Show() are both set, here and in the view toggles below, which hide
        /// and show the same panels.
        /// </summary>
        private void ViewResetConfigurationBar()
        {
            VSplitContainer.Panel1Collapsed = false;
            VSplitContainer.Panel1.Show();

            HSplitContainer.Panel2Collapsed = false;
            HSplitContainer.Panel2.Show();
            MainStatusStrip.Visible = true; 
        }

        private void ViewDeviceAndZone_CheckedChanged(object sender, EventArgs e)
        {
            if (ViewDeviceAndZone.Checked)
            {
                VSplitContainer.Panel1Collapsed = false;
                VSplitContainer.Panel1.Show();
            }
            else
            {
                VSplitContainer.Panel1Collapsed = true;
                VSplitContainer.Panel1.Hide();
            }
        }

        /// <summary>
        /// Toolbar visibility follows ToolbarCommonMenuItem's check mark.
        /// </summary>
        private void ViewNavigationTrack_CheckedChanged(object sender, EventArgs e)
        {
            ToolbarCommon.Visible = ToolbarCommonMenuItem.Checked;
        }

        private void ViewParametersTrack_CheckedChanged(object sender, EventArgs e)
        {
            if (ViewParametersTrack.Checked)
            {
                HSplitContainer.Panel2Collapsed = false;
                HSplitContainer.Panel2.Show();
            }
            else
            {
                HSplitContainer.Panel2Collapsed = true;
                HSplitContainer.Panel2.Hide();
            }
        }

        private void ViewStatusBar_CheckedChanged(object sender, EventArgs e)
        {
            MainStatusStrip.Visible = ViewStatusBar.Checked;
        }

        private void LoadMapFromInternet_Click(object sender, EventArgs e)
        {
            TSLoadMapsFromNetwork = LoadMapFromInternet.Checked;
        }

        /// <summary>
        /// The configuration panel is shown only when a track is loaded and the menu item is
        /// checked.
        /// </summary>
        private void ConfigurateTrackToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            bool newTrackVisible = !TrackHelper.IsEmpty() && ConfigurateTrackToolStripMenuItem.Checked;
            ConfigurationTrackVisible(newTrackVisible);
        }

        private void ViewDevicesUR02_CheckedChanged(object sender, EventArgs e)
        {
            if (ViewDevicesUR02.Checked)
            {
                // The UR02 page is inserted at index 0 and only if it is missing, so toggling
                // never duplicates it.
                if (!MainTabControl.TabPages.Contains(PELMENIA02TabPage))
                {
                    TabPage selectedTab = MainTabControl.SelectedTab;
                    MainTabControl.TabPages.Insert(0, PELMENIA02TabPage);
                    MainTabControl.SelectedTab = selectedTab; // Mono keeps the index selected, not the page
                }
            }
            else
            {
                if (MainTabControl.TabPages.Contains(PELMENIA02TabPage))
                {
                    MainTabControl.TabPages.Remove(PELMENIA02TabPage);
                    MainTabControl.SelectedTab.Show(); // Mono leaves the page that takes the removed one's place hidden
                }
            }
        }

        /// <summary>
        /// Orders point/toolbar pairs by the point's Y first and then by X, returning -1, 0 or 1. A
        /// list sorted with it runs top row first, left to right. Example: (10,5) against (3,20)
        /// gives -1 because 5 &lt; 20; (10,5) against (3,5) gives 1 because the rows tie and 10
        /// &gt; 3.
        /// </summary>
        private static int CompareConfigurationMainContainer(PELMENIA.MainForm.Pair<System.Drawing.Point, System.Windows.Forms.ToolStrip> param1, PELMENIA.MainForm.Pair<System.Drawing.Point, System.Windows.Forms.ToolStrip> param2)
        {
            Point param1Point = param1.First;
            Point param2Point = param2.First;
            if (param1Point.Y != param2Point.Y)
            {
                return param1Point.Y > param2Point.Y ? 1 : -1;
            }

            if (param1Point.X == param2Point.X) return 0;
            return param1Point.X > param2Point.X ? 1 : -1 ;
        }
    }
}
