/*
 * Lets the user restyle the current device's map track and fills in the selected-point caption
 * from an editable template. Track width and colour changes go from toolbar controls through
 * SetTrackWidth and SetTrackColor to the map, which is redrawn, and to the shared INI file. The
 * INI section is chosen by TrackHelper.IsUR03Track: UR-03 tracks are keyed by IMEI and others by
 * numeric device ID. Every INI access saves Headers.INIFile.CurrentSection and restores it
 * afterwards. The caption keeps its template in ToolTipText and its rendered text in Text, and a
 * double-click or leaving the box switches between the two.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELMENIA
{
	public partial class MainForm : Form, IMessageFilter
	{
		/// <summary>
		/// Mutable two-value holder; the parameterless constructor leaves First and Second at the
		/// default values of T and U.
		/// </summary>
		public class Pair<T, U>
		{
			public Pair()
			{
			}

			public Pair(T first, U second)
			{
				First = first;
				Second = second;
			}

			public T First { get; set; }
			public U Second { get; set; }
		}

		private delegate void ProgressBarShowDelegate(Boolean show, string status_text);
		private delegate void ProgressBarSetRangeDelegate(Int32 min, Int32 max);
		private delegate void ProgressBarStepDelegate();
		private delegate DialogResult MessageBoxDelegate(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
		private delegate void enable_clear_rule_button(bool enable);
		private delegate void SetTopMessageLabelTextDelegate(string message, bool warning);
		private delegate void TSActivateDelegate();
		private delegate void LoadMapFromNetworkButtonSetDelegate(bool chk);
		private delegate void SelectedPointListViewSetDataDelegate(map_point_t selected_element, IMEI currentDeviceIMEI, int currentDeviceID, string currentDeviceName);
		private delegate void TSEnablePrevNextPointButtonsDelegate(bool enable);

		/// <summary>
		/// Width and colour for a track, starting from the map's defaults;
		/// SetConfigurationTrackRendering applies one of these.
		/// </summary>
		class ConfigurationTrackRendering
		{
			public float Width = GMap.trackWidthDefault;
			public Color Color = GMap.trackColorDefault;
		}

		private void ConfigurationTrackColor_Click(object sender, EventArgs e)
		{
			// With no track loaded there is nothing to restyle, so the track controls are hidden
			// and no dialog is shown.
			if (TrackHelper.IsEmpty())
			{
				ConfigurationTrackVisible(false);
				return;
			}

			ColorDialog colorDialog = new ColorDialog();

			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				SetTrackColor(colorDialog.Color);
			}

			// Focus moves to the width box whether or not the dialog was confirmed.
			ConfigurationTrackWidth.Focus();
		}

		private void ConfigurationTrackVisible(bool visible)
		{
			// The controls appear only when the caller asks for them and the configure-track menu
			// item is also checked. Passing false always hides them.
			visible = visible && ConfigurateTrackToolStripMenuItem.Checked;
			toolStripLabelTrackWidth.Visible = ConfigurationTrackWidth.Visible = toolStripLabelTrackColor.Visible = ConfigurationTrackColor.Visible = toolStripSeparatorConfigurationTrack.Visible = visible;
		}

		private void ConfigurationTrackWidth_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				SetConfigurationTrackWidth();
				MapPictureBox.Focus();
			}
		}

		/// <summary>
		/// Width is applied first; if the map rejects it, the method returns false before the
		/// colour is touched, so nothing changes.
		/// </summary>
		private bool SetConfigurationTrackRendering(ConfigurationTrackRendering config)
		{
			if (!SetTrackWidth(config.Width))
			{
				return false;
			}

			SetTrackColor(config.Color);

			return true;
		}

		private void ConfigurationTrackWidth_Leave(object sender, EventArgs e)
		{
			SetConfigurationTrackWidth();
		}

		private void SetConfigurationTrackWidth()
		{
			float width;

			// TryParse reads the text in the current culture, so the decimal separator follows the
			// user's locale. A value that parses but that Map.SetTrackWidth rejects takes the same
			// error path as text that does not parse.
			if (float.TryParse(ConfigurationTrackWidth.Text, out width) && SetTrackWidth(width))
			{
				// Remembers the last accepted width so a later bad entry can be reverted to it.
				_configurationTrackWidthSave = width;
			}
			else
			{
				MessageBox.Show(Language.Translate("ValueIncorrect"), Language.Translate("Message"));
				// Puts the last accepted width back in the box, so the box never keeps text that
				// was refused.
				ConfigurationTrackWidth.Text = String.Format("{0}", _configurationTrackWidthSave);
			}
		}

		public void SetTrackColor(Color color)
		{
			// The colour is stored for the current device before the button swatch and the map are
			// updated and the map is redrawn.
			SaveTrackConfigurationColor(color);

			ConfigurationTrackColor.BackColor = color;
			Map.SetTrackColor(color);
			Map.RedrawMap();
		}

		public bool SetTrackWidth(float width)
		{
			// The map decides whether the width is acceptable. A rejected width is neither saved
			// nor redrawn, and false tells the caller to report it.
			if (!Map.SetTrackWidth(width))
			{
				return false;
			}

			SaveTrackConfigurationWidth(width);

			Map.RedrawMap();

			return true;
		}

		public void SaveTrackConfigurationWidth(float width)
		{
			// UR-03 tracks are saved under the device IMEI and all others under the numeric device
			// ID.
			if (TrackHelper.IsUR03Track)
			{
				SaveTrackConfigurationWidth(width, TrackHelper.CurrentDeviceIMEI);
				return;
			}

			SaveTrackConfigurationWidth(width, TrackHelper.CurrentDeviceID);
		}

		private void SaveTrackConfigurationWidth(float width, int id)
		{
			// CurrentSection is shared state on the INI object, so it is saved here and restored
			// at the end. Later reads and writes elsewhere then stay in the section they expect.
			string iniSection = Headers.INIFile.CurrentSection;

			Headers.INIFile.CurrentSection = "ur02_tracks_settings";

			// Written as "<id>_width" in the ur02 section, for example "17_width" for device ID
			// 17.
			Headers.INIFile.WriteDouble(String.Format("{0}_width", id), width);

			Headers.INIFile.CurrentSection = iniSection;
		}

		private void SaveTrackConfigurationWidth(float width, IMEI imei)
		{
			string iniSection = Headers.INIFile.CurrentSection;

			Headers.INIFile.CurrentSection = "ur03_tracks_settings";

			// The IMEI is put into the key through String.Format, giving "<imei>_width" in the
			// ur03 section.
			Headers.INIFile.WriteDouble(String.Format("{0}_width", imei), width);

			Headers.INIFile.CurrentSection = iniSection;
		}

		private void SaveTrackConfigurationColor(Color color)
		{
			// As with width, the caller's INI section is restored after the write.
			string iniSection = Headers.INIFile.CurrentSection;

			if (TrackHelper.IsUR03Track)
			{
				Headers.INIFile.CurrentSection = "ur03_tracks_settings";
				// The colour is stored as the signed 32-bit ARGB integer from ToArgb;
				// LoadTrackConfigurationColor turns it back with Color.FromArgb.
				Headers.INIFile.WriteInt(String.Format("{0}_color", TrackHelper.CurrentDeviceIMEI), color.ToArgb());
			}
			else
			{
				Headers.INIFile.CurrentSection = "ur02_tracks_settings";
				Headers.INIFile.WriteInt(String.Format("{0}_color", TrackHelper.CurrentDeviceID), color.ToArgb());
			}

			Headers.INIFile.CurrentSection = iniSection;
		}

		public float LoadTrackConfigurationWidth()
		{
			// Chooses the IMEI-keyed or ID-keyed lookup the same way the save methods do.
			if (TrackHelper.IsUR03Track)
			{
				return LoadTrackConfigurationWidth(TrackHelper.CurrentDeviceIMEI);
			}

			return LoadTrackConfigurationWidth(TrackHelper.CurrentDeviceID);
		}

		private float LoadTrackConfigurationWidth(int id)
		{
			string iniSection = Headers.INIFile.CurrentSection;

			Headers.INIFile.CurrentSection = "ur02_tracks_settings";

			// A missing key gives GMap.trackWidthDefault.
			float width = (float)Headers.INIFile.ReadDouble(String.Format("{0}_width", id), GMap.trackWidthDefault);

			// When the result equals the default, whether stored or missing, the "<id>_width_max"
			// key is tried next and its value is used, with the default again as its fallback.
			if (width == GMap.trackWidthDefault)
			{
				width = (float)Headers.INIFile.ReadDouble(String.Format("{0}_width_max", id), GMap.trackWidthDefault);
			}

			Headers.INIFile.CurrentSection = iniSection;

			return width;
		}

		private float LoadTrackConfigurationWidth(IMEI imei)
		{
			string iniSection = Headers.INIFile.CurrentSection;

			Headers.INIFile.CurrentSection = "ur03_tracks_settings";

			// The key is built from imei.Value.
			float width = (float)Headers.INIFile.ReadDouble(String.Format("{0}_width", imei.Value), GMap.trackWidthDefault);

			// Same fallback as the ID version: a result equal to the default moves the lookup on
			// to "<imei>_width_max".
			if (width == GMap.trackWidthDefault)
			{
				width = (float)Headers.INIFile.ReadDouble(String.Format("{0}_width_max", imei.Value), GMap.trackWidthDefault);
			}

			Headers.INIFile.CurrentSection = iniSection;

			return width;
		}

		public Color LoadTrackConfigurationColor()
		{
			if (TrackHelper.IsUR03Track)
			{
				return LoadTrackConfigurationColor(TrackHelper.CurrentDeviceIMEI);
			}

			return LoadTrackConfigurationColor(TrackHelper.CurrentDeviceID);
		}

		private Color LoadTrackConfigurationColor(int id)
		{
			string iniSection = Headers.INIFile.CurrentSection;

			// This initial value is always replaced by the INI read below.
			Color color = new Color();

			Headers.INIFile.CurrentSection = "ur02_tracks_settings";

			// A missing key gives back the default track colour, by way of its ARGB integer.
			color = Color.FromArgb(Headers.INIFile.ReadInt(String.Format("{0}_color", id), GMap.trackColorDefault.ToArgb()));

			Headers.INIFile.CurrentSection = iniSection;

			return color;
		}

		private Color LoadTrackConfigurationColor(IMEI imei)
		{
			string iniSection = Headers.INIFile.CurrentSection;

			Color color = new Color();

			Headers.INIFile.CurrentSection = "ur03_tracks_settings";

			// Reads "<imei.Value>_color" from the ur03 section, falling back to the default
			// colour.
			color = Color.FromArgb(Headers.INIFile.ReadInt(String.Format("{0}_color", imei.Value), GMap.trackColorDefault.ToArgb()));

			Headers.INIFile.CurrentSection = iniSection;

			return color;
		}

		private void ur02ShowDisplayDuringRoute_Click(object sender, EventArgs e)
		{
			// The ur02 and ur03 panels share one toggle, which takes each panel's own group box,
			// expanded height, arrow button and list.
			switchDisplayDuringRoute(ur02DisplayDuringRoute, ur02DisplayDuringRouteHeight, ur02ShowDisplayDuringRoute, ur02Multilist);
		}

		private void ur03ShowDisplayDuringRoute_Click(object sender, EventArgs e)
		{
			switchDisplayDuringRoute(ur03DisplayDuringRoute, ur03DisplayDuringRouteHeight, ur03ShowDisplayDuringRoute, ur03Multilist);
		}

		private void switchDisplayDuringRoute(GroupBox urDisplayDuringRoute, int urDisplayDuringRouteHeight, PictureBox urShowDisplayDuringRoute, Multilist urMultilist)
		{
			int delta = 0;

			// The group box counts as expanded only when its height equals the stored expanded
			// height. Any other height is treated as collapsed and leads to expanding.
			if (urDisplayDuringRoute.Height == urDisplayDuringRouteHeight)
			{
				// When collapsing, every child except the arrow button is hidden, and the box
				// shrinks to the button's height plus one pixel.
				urShowDisplayDuringRoute.Image = PELMENIA.Properties.Resources.arrow_down16x16;

				foreach (Control element in urDisplayDuringRoute.Controls)
				{
					if (element != urShowDisplayDuringRoute)
					{
						element.Visible = false;
					}
				}

				delta -= urDisplayDuringRoute.Height;
				urDisplayDuringRoute.Height = urShowDisplayDuringRoute.Height + 1;
			}
			else
			{
				// When expanding, the arrow points up again, the children are shown, and the box
				// returns to its stored height.
				urShowDisplayDuringRoute.Image = PELMENIA.Properties.Resources.arrow_up16x16;

				foreach (Control element in urDisplayDuringRoute.Controls)
				{
					if (element != urShowDisplayDuringRoute)
					{
						element.Visible = true;
					}
				}

				delta -= urDisplayDuringRoute.Height;
				urDisplayDuringRoute.Height = urDisplayDuringRouteHeight;
			}

			// delta is the new height minus the old one. For example, collapsing from 120 with a
			// 16-pixel button gives 17 - 120 = -103. The list then moves up 103 pixels and grows
			// by 103, so its bottom edge stays where it was.
			delta += urDisplayDuringRoute.Height;
			urMultilist.Top += delta;
			urMultilist.Height -= delta;
		}

		private void SelectedPointInfo_DoubleClick(object sender, EventArgs e)
		{
			// Double-clicking shows the raw template, which is kept in ToolTipText, in place of
			// the rendered text, and makes it editable.
			SelectedPointInfo.Text = SelectedPointInfo.ToolTipText;

			SelectedPointInfo.BackColor = SystemColors.Window;
			SelectedPointInfo.ReadOnly = false;
		}

		private void SelectedPointInfo_Leave(object sender, EventArgs e)
		{
			// Leaving while still read-only means no edit was started, so the rendered text is
			// left alone.
			if (SelectedPointInfo.ReadOnly)
			{
				return;
			}
			// The trimmed edit becomes the new template and is rendered straight away; the box
			// then goes back to read-only.
			SelectedPointInfo.ToolTipText = SelectedPointInfo.Text.Trim();
			UpdateTitleSelectedPoint();

			SelectedPointInfo.BackColor = SystemColors.Control;
			SelectedPointInfo.ReadOnly = true;
		}

		public void UpdateTitleSelectedPoint()
		{
			// Clearing first means the box stays empty when no point is selected.
			ClearTitleSelectedPoint();

			map_point_t point = TrackHelper.GetSelectedPoint();

			if (point == null)
			{
				return;
			}

			// Every placeholder has an English and a Russian spelling. Replace is case-sensitive,
			// so any token spelled another way is left in the text.
			string text = SelectedPointInfo.ToolTipText;

			drarorio.gps_data_frame gps_frame = point.gps_data;

			// заменяем ключевые слова на значения
			text = text.Replace("{NAME}", TrackHelper.CurrentDeviceName);
			text = text.Replace("{НАЗВАНИЕ}", TrackHelper.CurrentDeviceName);

			string uniqueIdentifier;
			if (TrackHelper.IsUR03Track)
			{
				// For UR-03, the UI token is the IMEI, and the GSM status, alarm-button and
				// engine-stop tokens are filled in; other devices get their numeric ID and the
				// transceiver token.
				text = text.Replace("{UI}", TrackHelper.CurrentDeviceIMEI.Value);
				text = text.Replace("{УИ}", TrackHelper.CurrentDeviceIMEI.Value);

				text = text.Replace("{GSM_STATUS}", Language.Translate(gps_frame.sim300_status_string));
				text = text.Replace("{СТАТУС_МОБИЛ_СВЯЗЬ}", Language.Translate(gps_frame.sim300_status_string));

				text = text.Replace("{ALARM_BUTTON}", gps_frame.alarm_button_bit() ? Language.Translate("Alarm") : Language.Translate("NotPressed"));
				text = text.Replace("{ТРЕВОЖНАЯ_КНОПКА}", gps_frame.alarm_button_bit() ? Language.Translate("Alarm") : Language.Translate("NotPressed"));

				text = text.Replace("{ENGINE_STOP}", gps_frame.engine_stop_bit() ? Language.Translate("EngineStopped") : Language.Translate("Not"));
				text = text.Replace("{СТОП_ДВИГ}", gps_frame.engine_stop_bit() ? Language.Translate("EngineStopped") : Language.Translate("Not"));
			}
			else
			{
				uniqueIdentifier = String.Format("{0}", TrackHelper.CurrentDeviceID);
				text = text.Replace("{UI}", uniqueIdentifier);
				text = text.Replace("{УИ}", uniqueIdentifier);

				text = text.Replace("{UR02_RF}", gps_frame.ur02_RF_bit() ? "Ok" : Language.Translate("MachineError"));
				text = text.Replace("{ТРАНСИВЕР_УР-02}", gps_frame.ur02_RF_bit() ? "Ok" : Language.Translate("MachineError"));
			}

			// TIME is converted to local time and UTC_TIME stays in UTC. Both use the current
			// culture's month names.
			text = text.Replace("{TIME}", gps_frame.utc_time.ToLocalTime().ToString("dd MMMM yyyy, HH:mm:ss"));
			text = text.Replace("{ВРЕМЯ}", gps_frame.utc_time.ToLocalTime().ToString("dd MMMM yyyy, HH:mm:ss"));
			text = text.Replace("{UTC_TIME}", gps_frame.utc_time.ToString("dd MMMM yyyy, HH:mm:ss"));
			text = text.Replace("{ВРЕМЯ_ГЛОБ}", gps_frame.utc_time.ToString("dd MMMM yyyy, HH:mm:ss"));

			string geo = Util.LatLonToString("; ", gps_frame.latitude, gps_frame.longitude);
			text = text.Replace("{GEO}", geo);
			text = text.Replace("{ГЕО}", geo);

			// The speed is the length of the east, north and up velocity vector in m/s, times 3.6
			// to give km/h. For example, 3 east, 4 north and 0 up gives 5 m/s, shown as 18.00 km/h
			// in the current culture's number format.
			double speed = Math.Sqrt(gps_frame.speed_east * gps_frame.speed_east + gps_frame.speed_north * gps_frame.speed_north + gps_frame.speed_upward * gps_frame.speed_upward) * 3.6;
			text = text.Replace("{SPEED}", String.Format("{0:F2} {1}", speed, Language.Translate("Speed_km/h")));
			text = text.Replace("{СКОРОСТЬ}", String.Format("{0:F2} {1}", speed, Language.Translate("Speed_km/h")));

			text = text.Replace("{U_NET}", gps_frame.power_supply_volts_string());
			text = text.Replace("{НАПРЯЖЕНИЕ_СЕТИ}", gps_frame.power_supply_volts_string());
			text = text.Replace("{U_IGNITION}", gps_frame.ignition_volts_string());
			text = text.Replace("{НАПРЯЖЕНИЕ_КЛЕМЫ}", gps_frame.ignition_volts_string());
			// The fuel text is worked out from both the IMEI and the ID, whatever the device type.
			text = text.Replace("{FUEL}", GetFuelLevelSensor(gps_frame, TrackHelper.CurrentDeviceIMEI, TrackHelper.CurrentDeviceID));
			text = text.Replace("{ТОПЛИВО}", GetFuelLevelSensor(gps_frame, TrackHelper.CurrentDeviceIMEI, TrackHelper.CurrentDeviceID));

			text = text.Replace("{DS1}", gps_frame.digital_sensor1_bit() ? Language.Translate("OkClosed") : Language.Translate("DigitalSensorOpen"));
			text = text.Replace("{DS2}", gps_frame.digital_sensor2_bit() ? Language.Translate("OkClosed") : Language.Translate("DigitalSensorOpen"));

			text = text.Replace("{AS1}", gps_frame.analog_sensor1_volts_string());
			text = text.Replace("{AS2}", gps_frame.analog_sensor2_volts_string());
			text = text.Replace("{AS3}", gps_frame.analog_sensor3_volts_string());

			text = text.Replace("{ЦД1}", gps_frame.digital_sensor1_bit() ? Language.Translate("OkClosed") : Language.Translate("DigitalSensorOpen"));
			text = text.Replace("{ЦД2}", gps_frame.digital_sensor2_bit() ? Language.Translate("OkClosed") : Language.Translate("DigitalSensorOpen"));

			text = text.Replace("{АД1}", gps_frame.analog_sensor1_volts_string());
			text = text.Replace("{АД2}", gps_frame.analog_sensor2_volts_string());
			text = text.Replace("{АД3}", gps_frame.analog_sensor3_volts_string());

			// Altitude is cut to whole metres by the int cast, for example 152.9 becomes 152.
			text = text.Replace("{ALTITUDE}", String.Format("{0} {1}", (int)gps_frame.altitude, Language.Translate("Meter")));

			// The velocity parts are formatted with the invariant culture, so they always use a
			// dot as the decimal mark, unlike SPEED.
			text = text.Replace("{SPEED_EAST}", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2} {1}", gps_frame.speed_east, Language.Translate("Speed_m/s")));
			text = text.Replace("{SPEED_NORTH}", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2} {1}", gps_frame.speed_north, Language.Translate("Speed_m/s")));
			text = text.Replace("{SPEED_UPWARD}", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2} {1}", gps_frame.speed_upward, Language.Translate("Speed_m/s")));

			text = text.Replace("{ВЫСОТА}", String.Format("{0} {1}", (int)gps_frame.altitude, Language.Translate("Meter")));

			text = text.Replace("{ВЕКТОР_ВОСТОК}", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2} {1}", gps_frame.speed_east, Language.Translate("Speed_m/s")));
			text = text.Replace("{ВЕКТОР_СЕВЕР}", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2} {1}", gps_frame.speed_north, Language.Translate("Speed_m/s")));
			text = text.Replace("{ВЕКТОР_ВВЕРХ}", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2} {1}", gps_frame.speed_upward, Language.Translate("Speed_m/s")));

			// Shows the translated receiver status followed by its raw status value in brackets.
			text = text.Replace("{GPS_STATUS}", String.Format("{0} ({1}: {2})", Language.Translate(gps_frame.gps_receiver_status_string), Language.Translate("Status"), gps_frame.gps_receiver_status));
			text = text.Replace("{СТАТУС_НАВИГАЦИИ}", String.Format("{0} ({1}: {2})", Language.Translate(gps_frame.gps_receiver_status_string), Language.Translate("Status"), gps_frame.gps_receiver_status));

			text = text.Replace("{GPS_IS}", gps_frame.gps_receiver_bit() ? "Ok" : Language.Translate("MachineError"));
			text = text.Replace("{ДАТЧИК_НАВИГАЦИИ}", gps_frame.gps_receiver_bit() ? "Ok" : Language.Translate("MachineError"));

			text = text.Replace("{FUEL_IS}", gps_frame.fuel_sensor_bit() ? "Ok" : Language.Translate("NotRespondOrNotInstalled"));
			text = text.Replace("{ДАТЧИК_ТОПЛИВА}", gps_frame.fuel_sensor_bit() ? "Ok" : Language.Translate("NotRespondOrNotInstalled"));

			SelectedPointInfo.Text = text;
		}

		public void ClearTitleSelectedPoint()
		{
			SelectedPointInfo.Text = string.Empty;
		}

		private void SelectedPointInfo_Paint(object sender, PaintEventArgs e)
		{
			string trailingDot = ".";

			// The text is measured with a dot added, plus 5 pixels of padding.
			int width = TextRenderer.MeasureText(SelectedPointInfo.Text + trailingDot, SelectedPointInfo.Font).Width + 5;

			// Leaves room for the other toolbar items, with 200 pixels more while the track-width
			// controls are shown.
			int reservedWidth = toolStripLabelTrackWidth.Visible ? 510 : 310; // надо учесть ширину кнопок

			// The box takes the smaller of the measured and available widths. For example, with
			// text measuring 200, a 1000-pixel form and the track controls hidden, it is min(205,
			// 690) = 205.
			int maxWidth = this.Width - reservedWidth;

			// Setting an unchanged width lays the toolbar out and paints again, without end under Mono.
			if (SelectedPointInfo.Width != (width < maxWidth ? width : maxWidth))
			SelectedPointInfo.Width = width < maxWidth ? width : maxWidth;
		}

		private void SelectedPointInfo_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter sends focus to the map, which fires Leave and so commits any template edit.
			if (e.KeyCode == Keys.Return)
			{
				MapPictureBox.Focus();
			}
		}
	}
}
