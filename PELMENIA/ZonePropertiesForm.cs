/*
 * Edits one Zone in place through a modal dialog: the Load handler copies the zone's name, flags,
 * brush, working-time settings and assigned ur02 and ur03 devices into the controls, and
 * CommitChanges validates the controls and writes them back. OK and the WGS-points button commit
 * first and close only when CommitChanges returns true, ending with DialogResult.OK or Retry,
 * while Cancel closes without committing. Colour and hatch style are written to the zone as soon
 * as they are picked, so the preview panel can paint with the zone's own brush. On every close the
 * zone's graphics path is reset, device IDs missing from the main form's device lists are removed,
 * and the map is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;

namespace PELMENIA
{
    /// <summary>
    /// Форма редактирования / создания зон
    /// </summary>
    public class ZonePropertiesForm : Form
    {
        /// <summary>
        /// Класс для представления в формате ComboBox'а списка штриховок зоны
        /// </summary>
        private class HatchStyleItem
        {
            private HatchStyle hatchStyle;
            private string hatchStyleName;

            public HatchStyleItem(HatchStyle hatchStyle)
            {
                this.hatchStyle = hatchStyle;
                // Without a display name the enum member name is shown, e.g. HatchStyle.Cross
                // appears as "Cross".
                this.hatchStyleName = hatchStyle.ToString();
            }

            public HatchStyleItem(HatchStyle hatchStyle, string hatchStyleName)
            {
                this.hatchStyle = hatchStyle;
                this.hatchStyleName = hatchStyleName;
            }

            /// <summary>
            /// The ComboBox displays this text for each item.
            /// </summary>
            public override string ToString()
            {
                return hatchStyleName;
            }

            public HatchStyle HatchStyle
            {
                get { return hatchStyle; }
            }
        }

        /// <summary>
        /// Предикат для зачистки list'a ur02-устройств и ur03-устройств от несуществующих устройств
        /// </summary>
        private class Ur02CleanerPredicate
        {
            /// <summary>
            /// Snapshot taken once when the predicate object is created, so a single RemoveAll call
            /// checks every stored ID against the same copy.
            /// </summary>
            private List<object> _deviceDataList = Program.MF.ur02Multilist.CloneItemsData();

            /// <summary>
            /// Returns true when no ur02 device in the snapshot has this ID, which makes
            /// List.RemoveAll drop IDs of devices that no longer exist; e.g. stored IDs {5, 9} with
            /// only device 5 present removes 9.
            /// </summary>
            public bool Predicate(int deviceIDForCheck)
            {
                foreach (ur02device_data deviceData in _deviceDataList)
                {
                    if (deviceData.device_id == deviceIDForCheck)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Same check as Ur02CleanerPredicate but for ur03 devices, matching by IMEI with ==
        /// instead of by numeric ID.
        /// </summary>
        private class Ur03CleanerPredicate
        {
            private List<object> _deviceDataList = Program.MF.ur03Multilist.CloneItemsData();

            public bool Predicate(IMEI deviceIMEIForCheck)
            {
                foreach (Ur03Device deviceData in _deviceDataList)
                {
                    if (deviceData.Imei == deviceIMEIForCheck)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

#region local

        /// <summary>
        /// Caption shared by every warning box this form shows.
        /// </summary>
        private readonly string messageCaption = Language.Translate("ZoneProperties");

        /// <summary>
        /// Zone passed in by the caller; the form reads its initial values from this object and
        /// writes edits back to it.
        /// </summary>
        private Zone _zone;

        // Типа клонирования
        private bool _alwaysControlUniqueZoneName;

#endregion

#region Constructors

        /// <summary>
        /// Конструктор экземпляра класса
        /// </summary>
        /// <param name="zone">Зона, которую надо редактировать</param>
        public ZonePropertiesForm(Zone zone)
        {
            // устанавливаем параметры формы
            ZonePropertiesFormInit(zone, true);
        }

        /// <summary>
        /// Конструктор экземпляра класса
        /// </summary>
        /// <param name="zone">Зона, которую надо редактировать</param>
        /// <param name="alwaysControlUniqueZoneName">Надо ли проверять на уникальность имени зоны</param>
        public ZonePropertiesForm(Zone zone , bool alwaysControlUniqueZoneName)
        {
            // устанавливаем параметры формы
            ZonePropertiesFormInit(zone, alwaysControlUniqueZoneName);
        }

        /// <summary>
        /// Инициализация формы для редактирования зоны
        /// </summary>
        /// <param name="zone">Зона</param>
        public void ZonePropertiesFormInit(Zone zone, bool alwaysControlUniqueZoneName)
        {
            // Controls must exist before the button text below is set and before Load fills them.
            InitializeComponent();

            _zone = zone;
            _alwaysControlUniqueZoneName = alwaysControlUniqueZoneName;

            // The button caption is built from a translated format string with the zone's current
            // WGS point count as its argument.
            editWGSPointsButton.Text = string.Format(Language.Translate("EditPivotsSone"), _zone.WgsPoints.Count);
        }

#endregion

#region Control events handling

        /// <summary>
        /// Заполнение списка вариантов штриховки объектами вида HatchStyleItem
        /// </summary>
        private void fillHatchStyleСomboBox()
        {
            // SolidDiamond is the highest HatchStyle value, so the loop adds one item per style
            // with item index equal to the enum value; Load and the SelectedIndexChanged handler
            // rely on this to convert between SelectedIndex and HatchStyle by a plain cast.
            for (int index = 0; index <= ((int)HatchStyle.SolidDiamond); ++index)
            {
                _zoneHatchStyleСomboBox.Items.Add(new HatchStyleItem((HatchStyle)index));
            }
        }

        private void fillUr02DevicesListBox(List<int> ur02DeviceList)
        {
            // Works on a copy of the main form's ur02 list; null entries are skipped below.
            List<object> items = Program.MF.ur02Multilist.CloneItemsData();
            int maxWidth = 0, tmpLength;
            string vehicleInfo;

            // BeginUpdate and EndUpdate suppress repainting while the list is rebuilt.
            _ur02CheckedListBox.BeginUpdate();

            _ur02CheckedListBox.Items.Clear();

            foreach (ur02device_data item in items)
            {
                if (item != null)
                {
                    vehicleInfo = item.ToString();
                    // Each label's pixel width is measured so the widest one sets the horizontal
                    // scroll extent.
                    tmpLength = Util.GetStringWidth(vehicleInfo, _ur02CheckedListBox);
                    if (tmpLength > maxWidth)
                    {
                        maxWidth = tmpLength;
                    }

                    // An item starts checked when its device_id is among the IDs stored in the
                    // zone.
                    _ur02CheckedListBox.Items.Add(item, ur02DeviceList.Contains(item.device_id));
                }
            }

            // Font height is added as a margin; e.g. a widest label of 300 px with a 13 px font
            // gives an extent of 313.
            _ur02CheckedListBox.HorizontalExtent = maxWidth + _ur02CheckedListBox.Font.Height;

            _ur02CheckedListBox.EndUpdate();
        }

        /// <summary>
        /// Same as fillUr02DevicesListBox but for ur03 devices, with the checked state decided by
        /// IMEI.
        /// </summary>
        private void fillUr03DevicesListBox(List<IMEI> ur03DeviceList)
        {
            List<object> items = Program.MF.ur03Multilist.CloneItemsData();
            int maxWidth = 0, tmpLength;
            string vehicleInfo;

            _ur03CheckedListBox.BeginUpdate();

            _ur03CheckedListBox.Items.Clear();

            foreach (Ur03Device item in items)
            {
                if (item != null)
                {
                    vehicleInfo = item.ToString();
                    tmpLength = Util.GetStringWidth(vehicleInfo, _ur03CheckedListBox);
                    if (tmpLength > maxWidth)
                    {
                        maxWidth = tmpLength;
                    }

                    _ur03CheckedListBox.Items.Add(item, ur03DeviceList.Contains(item.Imei));
                }
            }

            _ur03CheckedListBox.HorizontalExtent = maxWidth + _ur03CheckedListBox.Font.Height;

            _ur03CheckedListBox.EndUpdate();
        }

        /// <summary>
        /// Реакция на события при загрузке формы
        /// </summary>
        private void ZonePropertiesForm_Load(object sender, EventArgs e)
        {
            // The combo must be filled before SelectedIndex is set a few lines below.
            fillHatchStyleСomboBox();

            _zoneEnabledCheckBox.Checked = _zone.Enabled;
            _zoneHideCheckBox.Checked = !_zone.Visible;
            _zoneNameTextBox.Text = _zone.Name;
            _zoneColorPanel.BackColor = _zone.BrushColor;
            _zoneHatchStyleСomboBox.SelectedIndex = (int)_zone.BrushHatchStyle;

            _workingTimeNotUsedCheckBox.Checked = !_zone.WorkingTime.Enabled;
            // Working times are stored in UTC and shown in local time; CommitChanges converts them
            // back with ToUniversalTime.
            _workingTimeBegin.Value = _zone.WorkingTime.TimeBeginUTC.ToLocalTime();
            _workingTimeEnd.Value = _zone.WorkingTime.TimeEndUTC.ToLocalTime();
            ResetDateTimeSeconds();
            _workingDaysUseCheckBox.Checked = _zone.WorkingTime.UseWorkingDays;
            // List rows and WorkingDays slots are shifted by one: rows 0–5 read slots 1–6 and row
            // 6 reads slot 0.
            for (int index = 0; index < 7; ++index)
            {
                _workingDaysСheckedListBox.SetItemChecked(index, _zone.WorkingTime.WorkingDays[index == 6 ? 0 : index + 1]);
            }

            fillUr02DevicesListBox(_zone.Ur02DeviceList);
            fillUr03DevicesListBox(_zone.Ur03DeviceList);

            // The handlers are invoked directly because setting Checked may not raise the change
            // event when the value equals the designer default, which would leave enabled states,
            // picker formats and the preview out of sync with the loaded values.
            zoneEnabledCheckBox_CheckedChanged(null, null);
            zoneHatchStyleСomboBox_SelectedIndexChanged(null, null);
            workingDaysUseCheckBox_CheckedChanged(null, null);
            workingTimeNotUsedCheckBox_CheckedChanged(null, null);
            workingDaysUseCheckBox_CheckedChanged(null, null);
        }

        /// <summary>
        /// Drops the seconds, e.g. 10:15:42 becomes 10:15:00, since the pickers show only hours and
        /// minutes; milliseconds are not touched.
        /// </summary>
        private void ResetDateTimeSeconds()
        {
            _workingTimeBegin.Value = _workingTimeBegin.Value.AddSeconds(-_workingTimeBegin.Value.Second);
            _workingTimeEnd.Value = _workingTimeEnd.Value.AddSeconds(-_workingTimeEnd.Value.Second);
        }

        // Включена активность зоны?
        private void zoneEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the group greys out the zone settings but keeps their values, and
            // CommitChanges still writes them.
            _commonGroupBox.Enabled = _zoneEnabledCheckBox.Checked;
        }

        // Выбрали цвет зоны
        private void zoneColorPanel_Click(object sender, EventArgs e)
        {
            // The dialog opens on the zone's current colour; if it is cancelled, nothing changes.
            ColorDialog zoneColorDialog = new ColorDialog();
            zoneColorDialog.AllowFullOpen = true;
            zoneColorDialog.AnyColor = true;
            zoneColorDialog.FullOpen = true;
            zoneColorDialog.SolidColorOnly = false;
            zoneColorDialog.Color = _zone.BrushColor;
            if (zoneColorDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The chosen colour goes straight into the zone rather than through CommitChanges, and
            // the hatch preview is repainted to show it.
            _zone.BrushColor = _zoneColorPanel.BackColor = zoneColorDialog.Color;
            _zoneHatchStylePanel.Refresh();
        }

        // Выбрали стиль штриховки зоны
        private void zoneHatchStyleСomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Written straight to the zone for the same reason as the colour: the preview panel
            // paints with _zone.Brush.
            _zone.BrushHatchStyle =
                (HatchStyle)_zoneHatchStyleСomboBox.SelectedIndex;
            _zoneHatchStylePanel.Refresh();
        }

        // Отрисовка штриховки
        private void zoneHatchStylePanel_Paint(object sender, PaintEventArgs e)
        {
            // Only the area being repainted is filled.
            e.Graphics.FillRectangle(_zone.Brush, e.ClipRectangle);
        }

        // Установлен ли режим рабочего времени?
        private void workingTimeNotUsedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // A checked box means the working-time schedule is off, hence the negation.
            workingTimeGroupBox.Enabled = !_workingTimeNotUsedCheckBox.Checked;
        }

        // Включен ли режим учёта рабочих дней?
        private void workingDaysUseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Если переходим на новый режим - обнуляем настройку и коррелируем
            // форматы TimePicker'ов. В противном случае ничего корректировать не надо,
            // настройки просто игнорируются
            _workingTimeBegin.CustomFormat = _workingDaysUseCheckBox.Checked ? "[HH:mm]" :
                "dd.MM.yyyy [HH:mm]";
            _workingTimeEnd.CustomFormat = _workingDaysUseCheckBox.Checked ? "[HH:mm]" :
                "dd.MM.yyyy [HH:mm]";
            ResetDateTimeSeconds();

            // With working days in use only the time of day matters, so the date part is replaced
            // by today and hour and minute are kept; e.g. 01.01.2000 08:30 becomes today at 08:30
            // with zero seconds.
            if (_workingDaysUseCheckBox.Checked)
            {
                DateTime value = DateTime.Now;
                _workingTimeBegin.Value = new DateTime(value.Year, value.Month, value.Day,
                    _workingTimeBegin.Value.Hour, _workingTimeBegin.Value.Minute, 0);
                _workingTimeEnd.Value = new DateTime(value.Year, value.Month, value.Day,
                    _workingTimeEnd.Value.Hour, _workingTimeEnd.Value.Minute, 0);
            }
            // Day checkboxes are editable only while working days are in use.
            _workingDaysСheckedListBox.Enabled = _workingDaysUseCheckBox.Checked;
        }

        // Применить изменения страницы формы
        private bool CommitChanges()
        {
            // Запрещаем устанавливать пустое имя
            if (string.IsNullOrEmpty(_zoneNameTextBox.Text))
            {
                MessageBox.Show(Language.Translate("NameOfTheZoneCanNotBeEmpty"), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Проверяем на уникальность имени, если включен "специальный режим"
            if (_alwaysControlUniqueZoneName || _zoneNameTextBox.Text != _zone.Name)
            {
                // Membership is tested with a Zone built from the new name alone, so the result
                // depends on how Zone equality is defined; the check is skipped when the flag is
                // false and the name is unchanged.
                if (GlobalZoneHelper.zoneHelper.CurrentZoneList.Contains(new Zone(_zoneNameTextBox.Text)))
                {
                    MessageBox.Show(Language.Translate("ZoneWithSameNameAlreadyExistsInTheList"), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // Re-run so the picker values are normalized (seconds cleared, and the date replaced
            // by today when working days are used) before they are converted to UTC.
            workingDaysUseCheckBox_CheckedChanged(null, null);
            if (!_workingTimeNotUsedCheckBox.Checked)
            {
                // SetTimeInterval returns false for an interval it rejects; the form then stays
                // open and none of the assignments below run.
                if (!_zone.WorkingTime.SetTimeInterval(_workingTimeBegin.Value.ToUniversalTime(), _workingTimeEnd.Value.ToUniversalTime(), _workingDaysUseCheckBox.Checked))
                {
                    MessageBox.Show(Language.Translate("SaidActivityTimeIsIncorrect"), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // Enabled is stored even when the schedule is off, and the previously stored interval
            // is kept in that case.
            _zone.WorkingTime.Enabled = !_workingTimeNotUsedCheckBox.Checked;

            // When working days are not in use, the zone's stored working days are left as they
            // were.
            if (_workingDaysUseCheckBox.Checked)
            {
                _zone.WorkingTime.WorkingDays.SetWorkingDays(
                    _workingDaysСheckedListBox.CheckedIndices);
            }

            _zone.Enabled = _zoneEnabledCheckBox.Checked;
            _zone.Visible = !_zoneHideCheckBox.Checked;
            _zone.Name = _zoneNameTextBox.Text;

            // Device lists are rebuilt from the checked items, so unchecking a row removes that
            // device and the order follows the list box.
            _zone.Ur02DeviceList.Clear();
            foreach (ur02device_data deviceData in _ur02CheckedListBox.CheckedItems)
            {
                _zone.Ur02DeviceList.Add(deviceData.device_id);
            }

            _zone.Ur03DeviceList.Clear();
            foreach (Ur03Device deviceData in _ur03CheckedListBox.CheckedItems)
            {
                _zone.Ur03DeviceList.Add(deviceData.Imei);
            }

            return true;
        }

        // Подчищаем ur02deviceList и ur03deviceList от несуществующих устройств (например, которые были удалены)
        private void CleaningUr02Ur03Lists()
        {
            // RemoveAll returns how many entries it dropped; the zone list is updated and saved
            // only when that count is nonzero.
            if (_zone.Ur02DeviceList.RemoveAll(new Ur02CleanerPredicate().Predicate) != 0 ||
                _zone.Ur03DeviceList.RemoveAll(new Ur03CleanerPredicate().Predicate) != 0)
            {
                GlobalZoneHelper.zoneHelper.UpdateAndSaveZoneList();
            }
        }

        // Перерисовка карты при закрытии формы
        private void ZonePropertiesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, whichever button or the window frame closed the form.
            _zone.ResetGraphicsPath();
            CleaningUr02Ur03Lists();
            Program.MF.Map.RedrawMap();
        }

        // Отмена внесённых изменений
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // CommitChanges is not called, so only the colour and hatch style picked earlier
            // remain in the zone.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        // Применить изменения и подтвердить диалог
        private void okButton_Click(object sender, EventArgs e)
        {
            // A false result has already shown a warning, and the form stays open for correction.
            if (!CommitChanges())
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        // Применить изменения и подтвердить диалог, вернуть признак перехода в режим редактирования точек зоны
        private void editWGSPointsButton_Click(object sender, EventArgs e)
        {
            if (!CommitChanges())
            {
                return;
            }

            if (_zone.WgsPoints.Count > 0)
            {
                // The map is centred on the last WGS point, and the jump is skipped when the zone
                // has none.
                Program.MF.Map.JumpToLatLon(_zone.WgsPoints[_zone.WgsPoints.Count - 1] , false);
            }

            // Zoom is raised to at least the configured track-view minimum and is never lowered
            // here.
            if (Program.MF.Map.Zoom < OptForm.Settings.TrackViewMinZoomLevel)
            {
                Program.MF.Map.Zoom = OptForm.Settings.TrackViewMinZoomLevel;
            }
            
            // Retry tells the caller that the zone was committed and that point editing was
            // requested.
            DialogResult = DialogResult.Retry;
            Close();
        }

#endregion

#region Мелкие утилитарные client-клики

        /// <summary>
        /// Checks or unchecks every row by index.
        /// </summary>
        private void SetAllItemsChecked(CheckedListBox listBox, bool value)
        {
            for (int i = 0; i < listBox.Items.Count; ++i)
            {
                listBox.SetItemChecked(i, value);
            }
        }

        private void AllURButton_Click(object sender, EventArgs e)
        {
            if (sender == null || !(sender is Button))
            {
                return;
            }

            // Tag is set to "UR02" or "UR03" in InitializeComponent, so one handler serves both
            // lists; any other tag does nothing.
            string urID = (sender as Button).Tag as string;
            switch (urID)
            {
                case "UR02":
                    SetAllItemsChecked(_ur02CheckedListBox, true);
                    break;
                case "UR03":
                    SetAllItemsChecked(_ur03CheckedListBox, true);
                    break;
            }
        }

        /// <summary>
        /// Mirror of AllURButton_Click that unchecks the rows instead of checking them.
        /// </summary>
        private void ClearURButton_Click(object sender, EventArgs e)
        {
            if (sender == null || !(sender is Button))
            {
                return;
            }

            string urID = (sender as Button).Tag as string;
            switch (urID)
            {
                case "UR02":
                    SetAllItemsChecked(_ur02CheckedListBox, false);
                    break;
                case "UR03":
                    SetAllItemsChecked(_ur03CheckedListBox, false);
                    break;
            }
        }

#endregion

#region Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private GroupBox _commonGroupBox;
        private TextBox _zoneNameTextBox;
        private Label label1;
        private CheckBox _zoneHideCheckBox;
        private CheckBox _zoneEnabledCheckBox;
        private Label label2;
        private Panel _zoneColorPanel;
        private Button _okButton;
        private Button _cancelButton;
        private Label label3;
        private ComboBox _zoneHatchStyleСomboBox;
        private Panel _zoneHatchStylePanel;
        private CheckBox _workingTimeNotUsedCheckBox;
        private GroupBox workingTimeGroupBox;
        private DateTimePicker _workingTimeBegin;
        private DateTimePicker _workingTimeEnd;
        private CheckBox _workingDaysUseCheckBox;
        private CheckedListBox _workingDaysСheckedListBox;
        private Label label5;
        private Label label4;
        private CheckedListBox _ur03CheckedListBox;
        private CheckedListBox _ur02CheckedListBox;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label6;
        private Label label7;
        private Button editWGSPointsButton;
        private Panel panel1;
        private Button ClearUR02Button;
        private Button AllUR02Button;
        private Panel panel2;
        private Button ClearUR03Button;
        private Button AllUR03Button;

        /// <summary>
        /// Disposes the designer-created components together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZonePropertiesForm));
            this._commonGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ClearUR03Button = new System.Windows.Forms.Button();
            this.AllUR03Button = new System.Windows.Forms.Button();
            this._ur02CheckedListBox = new System.Windows.Forms.CheckedListBox();
            this._ur03CheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ClearUR02Button = new System.Windows.Forms.Button();
            this.AllUR02Button = new System.Windows.Forms.Button();
            this.workingTimeGroupBox = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._workingDaysСheckedListBox = new System.Windows.Forms.CheckedListBox();
            this._workingDaysUseCheckBox = new System.Windows.Forms.CheckBox();
            this._workingTimeEnd = new System.Windows.Forms.DateTimePicker();
            this._workingTimeBegin = new System.Windows.Forms.DateTimePicker();
            this._workingTimeNotUsedCheckBox = new System.Windows.Forms.CheckBox();
            this._zoneHatchStylePanel = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this._zoneHatchStyleСomboBox = new System.Windows.Forms.ComboBox();
            this._zoneColorPanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this._zoneNameTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._zoneHideCheckBox = new System.Windows.Forms.CheckBox();
            this._zoneEnabledCheckBox = new System.Windows.Forms.CheckBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.editWGSPointsButton = new System.Windows.Forms.Button();
            this._commonGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.workingTimeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _commonGroupBox
            // 
            resources.ApplyResources(this._commonGroupBox, "_commonGroupBox");
            this._commonGroupBox.Controls.Add(this.tableLayoutPanel1);
            this._commonGroupBox.Controls.Add(this.workingTimeGroupBox);
            this._commonGroupBox.Controls.Add(this._workingTimeNotUsedCheckBox);
            this._commonGroupBox.Controls.Add(this._zoneHatchStylePanel);
            this._commonGroupBox.Controls.Add(this.label3);
            this._commonGroupBox.Controls.Add(this._zoneHatchStyleСomboBox);
            this._commonGroupBox.Controls.Add(this._zoneColorPanel);
            this._commonGroupBox.Controls.Add(this.label2);
            this._commonGroupBox.Controls.Add(this._zoneNameTextBox);
            this._commonGroupBox.Controls.Add(this.label1);
            this._commonGroupBox.Name = "_commonGroupBox";
            this._commonGroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._ur02CheckedListBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._ur03CheckedListBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label7, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.ClearUR03Button);
            this.panel2.Controls.Add(this.AllUR03Button);
            this.panel2.Name = "panel2";
            // 
            // ClearUR03Button
            // 
            resources.ApplyResources(this.ClearUR03Button, "ClearUR03Button");
            this.ClearUR03Button.Name = "ClearUR03Button";
            this.ClearUR03Button.Tag = "UR03";
            this.ClearUR03Button.UseVisualStyleBackColor = true;
            this.ClearUR03Button.Click += new System.EventHandler(this.ClearURButton_Click);
            // 
            // AllUR03Button
            // 
            resources.ApplyResources(this.AllUR03Button, "AllUR03Button");
            this.AllUR03Button.Name = "AllUR03Button";
            this.AllUR03Button.Tag = "UR03";
            this.AllUR03Button.UseVisualStyleBackColor = true;
            this.AllUR03Button.Click += new System.EventHandler(this.AllURButton_Click);
            // 
            // _ur02CheckedListBox
            // 
            resources.ApplyResources(this._ur02CheckedListBox, "_ur02CheckedListBox");
            this._ur02CheckedListBox.CheckOnClick = true;
            this._ur02CheckedListBox.FormattingEnabled = true;
            this._ur02CheckedListBox.Name = "_ur02CheckedListBox";
            // 
            // _ur03CheckedListBox
            // 
            resources.ApplyResources(this._ur03CheckedListBox, "_ur03CheckedListBox");
            this._ur03CheckedListBox.CheckOnClick = true;
            this._ur03CheckedListBox.FormattingEnabled = true;
            this._ur03CheckedListBox.Name = "_ur03CheckedListBox";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.ClearUR02Button);
            this.panel1.Controls.Add(this.AllUR02Button);
            this.panel1.Name = "panel1";
            // 
            // ClearUR02Button
            // 
            resources.ApplyResources(this.ClearUR02Button, "ClearUR02Button");
            this.ClearUR02Button.Name = "ClearUR02Button";
            this.ClearUR02Button.Tag = "UR02";
            this.ClearUR02Button.UseVisualStyleBackColor = true;
            this.ClearUR02Button.Click += new System.EventHandler(this.ClearURButton_Click);
            // 
            // AllUR02Button
            // 
            resources.ApplyResources(this.AllUR02Button, "AllUR02Button");
            this.AllUR02Button.Name = "AllUR02Button";
            this.AllUR02Button.Tag = "UR02";
            this.AllUR02Button.UseVisualStyleBackColor = true;
            this.AllUR02Button.Click += new System.EventHandler(this.AllURButton_Click);
            // 
            // workingTimeGroupBox
            // 
            resources.ApplyResources(this.workingTimeGroupBox, "workingTimeGroupBox");
            this.workingTimeGroupBox.Controls.Add(this.label5);
            this.workingTimeGroupBox.Controls.Add(this.label4);
            this.workingTimeGroupBox.Controls.Add(this._workingDaysСheckedListBox);
            this.workingTimeGroupBox.Controls.Add(this._workingDaysUseCheckBox);
            this.workingTimeGroupBox.Controls.Add(this._workingTimeEnd);
            this.workingTimeGroupBox.Controls.Add(this._workingTimeBegin);
            this.workingTimeGroupBox.Name = "workingTimeGroupBox";
            this.workingTimeGroupBox.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _workingDaysСheckedListBox
            // 
            resources.ApplyResources(this._workingDaysСheckedListBox, "_workingDaysСheckedListBox");
            this._workingDaysСheckedListBox.CheckOnClick = true;
            this._workingDaysСheckedListBox.FormattingEnabled = true;
            this._workingDaysСheckedListBox.Items.AddRange(new object[] {
            resources.GetString("_workingDaysСheckedListBox.Items"),
            resources.GetString("_workingDaysСheckedListBox.Items1"),
            resources.GetString("_workingDaysСheckedListBox.Items2"),
            resources.GetString("_workingDaysСheckedListBox.Items3"),
            resources.GetString("_workingDaysСheckedListBox.Items4"),
            resources.GetString("_workingDaysСheckedListBox.Items5"),
            resources.GetString("_workingDaysСheckedListBox.Items6")});
            this._workingDaysСheckedListBox.Name = "_workingDaysСheckedListBox";
            // 
            // _workingDaysUseCheckBox
            // 
            resources.ApplyResources(this._workingDaysUseCheckBox, "_workingDaysUseCheckBox");
            this._workingDaysUseCheckBox.Name = "_workingDaysUseCheckBox";
            this._workingDaysUseCheckBox.UseVisualStyleBackColor = true;
            this._workingDaysUseCheckBox.CheckedChanged += new System.EventHandler(this.workingDaysUseCheckBox_CheckedChanged);
            // 
            // _workingTimeEnd
            // 
            resources.ApplyResources(this._workingTimeEnd, "_workingTimeEnd");
            this._workingTimeEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._workingTimeEnd.Name = "_workingTimeEnd";
            this._workingTimeEnd.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            // 
            // _workingTimeBegin
            // 
            resources.ApplyResources(this._workingTimeBegin, "_workingTimeBegin");
            this._workingTimeBegin.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._workingTimeBegin.Name = "_workingTimeBegin";
            this._workingTimeBegin.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            // 
            // _workingTimeNotUsedCheckBox
            // 
            resources.ApplyResources(this._workingTimeNotUsedCheckBox, "_workingTimeNotUsedCheckBox");
            this._workingTimeNotUsedCheckBox.Name = "_workingTimeNotUsedCheckBox";
            this._workingTimeNotUsedCheckBox.UseVisualStyleBackColor = true;
            this._workingTimeNotUsedCheckBox.CheckedChanged += new System.EventHandler(this.workingTimeNotUsedCheckBox_CheckedChanged);
            // 
            // _zoneHatchStylePanel
            // 
            resources.ApplyResources(this._zoneHatchStylePanel, "_zoneHatchStylePanel");
            this._zoneHatchStylePanel.BackColor = System.Drawing.Color.White;
            this._zoneHatchStylePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._zoneHatchStylePanel.Name = "_zoneHatchStylePanel";
            this._zoneHatchStylePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.zoneHatchStylePanel_Paint);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _zoneHatchStyleСomboBox
            // 
            resources.ApplyResources(this._zoneHatchStyleСomboBox, "_zoneHatchStyleСomboBox");
            this._zoneHatchStyleСomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._zoneHatchStyleСomboBox.FormattingEnabled = true;
            this._zoneHatchStyleСomboBox.Name = "_zoneHatchStyleСomboBox";
            this._zoneHatchStyleСomboBox.SelectedIndexChanged += new System.EventHandler(this.zoneHatchStyleСomboBox_SelectedIndexChanged);
            // 
            // _zoneColorPanel
            // 
            resources.ApplyResources(this._zoneColorPanel, "_zoneColorPanel");
            this._zoneColorPanel.BackColor = System.Drawing.Color.White;
            this._zoneColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._zoneColorPanel.Name = "_zoneColorPanel";
            this._zoneColorPanel.Click += new System.EventHandler(this.zoneColorPanel_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            // 
            // _zoneNameTextBox
            // 
            resources.ApplyResources(this._zoneNameTextBox, "_zoneNameTextBox");
            this._zoneNameTextBox.Name = "_zoneNameTextBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _zoneHideCheckBox
            // 
            resources.ApplyResources(this._zoneHideCheckBox, "_zoneHideCheckBox");
            this._zoneHideCheckBox.Name = "_zoneHideCheckBox";
            this._zoneHideCheckBox.UseVisualStyleBackColor = true;
            // 
            // _zoneEnabledCheckBox
            // 
            resources.ApplyResources(this._zoneEnabledCheckBox, "_zoneEnabledCheckBox");
            this._zoneEnabledCheckBox.Name = "_zoneEnabledCheckBox";
            this._zoneEnabledCheckBox.UseVisualStyleBackColor = true;
            this._zoneEnabledCheckBox.CheckedChanged += new System.EventHandler(this.zoneEnabledCheckBox_CheckedChanged);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // editWGSPointsButton
            // 
            resources.ApplyResources(this.editWGSPointsButton, "editWGSPointsButton");
            this.editWGSPointsButton.Name = "editWGSPointsButton";
            this.editWGSPointsButton.UseVisualStyleBackColor = true;
            this.editWGSPointsButton.Click += new System.EventHandler(this.editWGSPointsButton_Click);
            // 
            // ZonePropertiesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editWGSPointsButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._commonGroupBox);
            this.Controls.Add(this._zoneEnabledCheckBox);
            this.Controls.Add(this._zoneHideCheckBox);
            this.MinimizeBox = false;
            this.Name = "ZonePropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ZonePropertiesForm_FormClosed);
            this.Load += new System.EventHandler(this.ZonePropertiesForm_Load);
            this._commonGroupBox.ResumeLayout(false);
            this._commonGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.workingTimeGroupBox.ResumeLayout(false);
            this.workingTimeGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

#endregion
    }
}
