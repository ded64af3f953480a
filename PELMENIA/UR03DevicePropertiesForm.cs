/*
 * A modal WinForms dialog edits one UR03 device: its name, description, fuel consumption, log and
 * connect intervals, power and memory save flags, two admin phone numbers, and the map track width
 * and color. ShowForm builds the form and shows it modally. The Load handler fills the controls
 * from the device object and Db.Ur03DataBase. The Save handler checks the entries, writes them
 * into that same device object and the database, refreshes the device lists and closes. The engine
 * stop, alarm reset, reinitialise and group phone buttons need admin mode and a Yes answer, then
 * write at once. The connect interval and real-time checkbox handlers keep each other in step,
 * with zero meaning real-time.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using PELMENIA.Properties;
using System.Drawing;

namespace PELMENIA
{
	public class UR03DevicePropertiesForm : Form
	{
		/// <summary>
		/// This device object is changed in place by the handlers, and then its config is written
		/// to the database.
		/// </summary>
		private readonly Ur03Device m_device_data;
		/// <summary>
		/// Compared with the name box text, not with m_device_data.Name. Save overwrites Name
		/// before update_all_device_lists runs, so only this copy still holds the old name.
		/// </summary>
		private string m_initial_davice_name;
		private System.ComponentModel.IContainer components;

		private GroupBox NameUR03DeviceGroupBox;
		private TextBox UR03DeviceNameTextBox;
		private Label label2;
		private TextBox UR03DeviceDescTextBox;
		private Label label3;
		private GroupBox ParametersGroupBox;
		private Label label5;
		private Label label4;
		private NumericUpDown UR03LogIntervalUpDown;
		private Button SaveButton;
		private GroupBox FuelConsumptionGroupBox;
		private MaskedTextBox UR03FuelConsumptionTextBox;
		private Label label7;
		private Label label6;
		private CheckBox UR03MemorySaveModeCheckBox;
		private CheckBox UR03PowerSaveModeСheckBox;
		private Button CanselButton;
		private Label label1;
		private Label label8;
		private NumericUpDown UR03ConnectIntervalUpDown;
		private GroupBox AdminTelGroupBox;
		private MaskedTextBox AdminTel1TextBox;
		private Label label10;
		private Label label9;
		private MaskedTextBox AdminTel2TextBox;
		private Label label11;
		private GroupBox SecurityParametersGroupBox;
		private Button SetAdminTelToAllButton;
		private Button ReinitializeUR03Button;
		private Label ReinitializeUR03Label;
		private PictureBox SecurityStatusPictureBox;
		private Button AlarmResetButton;
		private Button EngineStopButton;
		/// <summary>
		/// Static, so it is shared by all instances; ShowForm sets it while a dialog is open and
		/// clears it afterwards.
		/// </summary>
		private static UR03DevicePropertiesForm m_form = null;
		private CheckBox UR03RealTimeModeСheckBox;
		private GroupBox groupBox1;
		private Button ConfigurationTrackColor;
		private Label label13;
		private TextBox ConfigurationTrackWidth;
		private Label label12;

		/// <summary>
		/// The container is disposed only on an explicit dispose; base.Dispose then releases the
		/// form and its child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts and layout come from the form's resources. The designer limits are the same
		/// defaults Load and Save fall back to: connect interval 0 to 1440 with 10, log interval 1
		/// to 4095 with 60. The phone boxes return only the typed characters.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UR03DevicePropertiesForm));
			this.NameUR03DeviceGroupBox = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.UR03DeviceDescTextBox = new System.Windows.Forms.TextBox();
			this.UR03DeviceNameTextBox = new System.Windows.Forms.TextBox();
			this.ParametersGroupBox = new System.Windows.Forms.GroupBox();
			this.UR03RealTimeModeСheckBox = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.UR03ConnectIntervalUpDown = new System.Windows.Forms.NumericUpDown();
			this.UR03MemorySaveModeCheckBox = new System.Windows.Forms.CheckBox();
			this.UR03PowerSaveModeСheckBox = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.UR03LogIntervalUpDown = new System.Windows.Forms.NumericUpDown();
			this.SaveButton = new System.Windows.Forms.Button();
			this.FuelConsumptionGroupBox = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.UR03FuelConsumptionTextBox = new System.Windows.Forms.MaskedTextBox();
			this.CanselButton = new System.Windows.Forms.Button();
			this.AdminTelGroupBox = new System.Windows.Forms.GroupBox();
			this.SetAdminTelToAllButton = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.AdminTel2TextBox = new System.Windows.Forms.MaskedTextBox();
			this.AdminTel1TextBox = new System.Windows.Forms.MaskedTextBox();
			this.SecurityParametersGroupBox = new System.Windows.Forms.GroupBox();
			this.EngineStopButton = new System.Windows.Forms.Button();
			this.AlarmResetButton = new System.Windows.Forms.Button();
			this.SecurityStatusPictureBox = new System.Windows.Forms.PictureBox();
			this.ReinitializeUR03Label = new System.Windows.Forms.Label();
			this.ReinitializeUR03Button = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ConfigurationTrackColor = new System.Windows.Forms.Button();
			this.label13 = new System.Windows.Forms.Label();
			this.ConfigurationTrackWidth = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.NameUR03DeviceGroupBox.SuspendLayout();
			this.ParametersGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.UR03ConnectIntervalUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.UR03LogIntervalUpDown)).BeginInit();
			this.FuelConsumptionGroupBox.SuspendLayout();
			this.AdminTelGroupBox.SuspendLayout();
			this.SecurityParametersGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.SecurityStatusPictureBox)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// NameUR03DeviceGroupBox
			// 
			resources.ApplyResources(this.NameUR03DeviceGroupBox, "NameUR03DeviceGroupBox");
			this.NameUR03DeviceGroupBox.Controls.Add(this.label3);
			this.NameUR03DeviceGroupBox.Controls.Add(this.label2);
			this.NameUR03DeviceGroupBox.Controls.Add(this.UR03DeviceDescTextBox);
			this.NameUR03DeviceGroupBox.Controls.Add(this.UR03DeviceNameTextBox);
			this.NameUR03DeviceGroupBox.Name = "NameUR03DeviceGroupBox";
			this.NameUR03DeviceGroupBox.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// UR03DeviceDescTextBox
			// 
			resources.ApplyResources(this.UR03DeviceDescTextBox, "UR03DeviceDescTextBox");
			this.UR03DeviceDescTextBox.Name = "UR03DeviceDescTextBox";
			// 
			// UR03DeviceNameTextBox
			// 
			resources.ApplyResources(this.UR03DeviceNameTextBox, "UR03DeviceNameTextBox");
			this.UR03DeviceNameTextBox.Name = "UR03DeviceNameTextBox";
			// 
			// ParametersGroupBox
			// 
			resources.ApplyResources(this.ParametersGroupBox, "ParametersGroupBox");
			this.ParametersGroupBox.Controls.Add(this.UR03RealTimeModeСheckBox);
			this.ParametersGroupBox.Controls.Add(this.label1);
			this.ParametersGroupBox.Controls.Add(this.label8);
			this.ParametersGroupBox.Controls.Add(this.UR03ConnectIntervalUpDown);
			this.ParametersGroupBox.Controls.Add(this.UR03MemorySaveModeCheckBox);
			this.ParametersGroupBox.Controls.Add(this.UR03PowerSaveModeСheckBox);
			this.ParametersGroupBox.Controls.Add(this.label5);
			this.ParametersGroupBox.Controls.Add(this.label4);
			this.ParametersGroupBox.Controls.Add(this.UR03LogIntervalUpDown);
			this.ParametersGroupBox.Name = "ParametersGroupBox";
			this.ParametersGroupBox.TabStop = false;
			// 
			// UR03RealTimeModeСheckBox
			// 
			resources.ApplyResources(this.UR03RealTimeModeСheckBox, "UR03RealTimeModeСheckBox");
			this.UR03RealTimeModeСheckBox.ForeColor = System.Drawing.Color.Blue;
			this.UR03RealTimeModeСheckBox.Name = "UR03RealTimeModeСheckBox";
			this.UR03RealTimeModeСheckBox.UseVisualStyleBackColor = true;
			this.UR03RealTimeModeСheckBox.CheckedChanged += new System.EventHandler(this.UR03RealTimeModeСheckBox_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// UR03ConnectIntervalUpDown
			// 
			resources.ApplyResources(this.UR03ConnectIntervalUpDown, "UR03ConnectIntervalUpDown");
			this.UR03ConnectIntervalUpDown.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
			this.UR03ConnectIntervalUpDown.Name = "UR03ConnectIntervalUpDown";
			this.UR03ConnectIntervalUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.UR03ConnectIntervalUpDown.ValueChanged += new System.EventHandler(this.UR03ConnectIntervalUpDown_ValueChanged);
			// 
			// UR03MemorySaveModeCheckBox
			// 
			resources.ApplyResources(this.UR03MemorySaveModeCheckBox, "UR03MemorySaveModeCheckBox");
			this.UR03MemorySaveModeCheckBox.Name = "UR03MemorySaveModeCheckBox";
			this.UR03MemorySaveModeCheckBox.UseVisualStyleBackColor = true;
			// 
			// UR03PowerSaveModeСheckBox
			// 
			resources.ApplyResources(this.UR03PowerSaveModeСheckBox, "UR03PowerSaveModeСheckBox");
			this.UR03PowerSaveModeСheckBox.Name = "UR03PowerSaveModeСheckBox";
			this.UR03PowerSaveModeСheckBox.UseVisualStyleBackColor = true;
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
			// UR03LogIntervalUpDown
			// 
			resources.ApplyResources(this.UR03LogIntervalUpDown, "UR03LogIntervalUpDown");
			this.UR03LogIntervalUpDown.Maximum = new decimal(new int[] {
            4095,
            0,
            0,
            0});
			this.UR03LogIntervalUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.UR03LogIntervalUpDown.Name = "UR03LogIntervalUpDown";
			this.UR03LogIntervalUpDown.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
			// 
			// SaveButton
			// 
			resources.ApplyResources(this.SaveButton, "SaveButton");
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.UseVisualStyleBackColor = true;
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// FuelConsumptionGroupBox
			// 
			resources.ApplyResources(this.FuelConsumptionGroupBox, "FuelConsumptionGroupBox");
			this.FuelConsumptionGroupBox.Controls.Add(this.label7);
			this.FuelConsumptionGroupBox.Controls.Add(this.label6);
			this.FuelConsumptionGroupBox.Controls.Add(this.UR03FuelConsumptionTextBox);
			this.FuelConsumptionGroupBox.Name = "FuelConsumptionGroupBox";
			this.FuelConsumptionGroupBox.TabStop = false;
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// UR03FuelConsumptionTextBox
			// 
			resources.ApplyResources(this.UR03FuelConsumptionTextBox, "UR03FuelConsumptionTextBox");
			this.UR03FuelConsumptionTextBox.Name = "UR03FuelConsumptionTextBox";
			// 
			// CanselButton
			// 
			resources.ApplyResources(this.CanselButton, "CanselButton");
			this.CanselButton.Name = "CanselButton";
			this.CanselButton.UseVisualStyleBackColor = true;
			this.CanselButton.Click += new System.EventHandler(this.CanselButton_Click);
			// 
			// AdminTelGroupBox
			// 
			resources.ApplyResources(this.AdminTelGroupBox, "AdminTelGroupBox");
			this.AdminTelGroupBox.Controls.Add(this.SetAdminTelToAllButton);
			this.AdminTelGroupBox.Controls.Add(this.label11);
			this.AdminTelGroupBox.Controls.Add(this.label10);
			this.AdminTelGroupBox.Controls.Add(this.label9);
			this.AdminTelGroupBox.Controls.Add(this.AdminTel2TextBox);
			this.AdminTelGroupBox.Controls.Add(this.AdminTel1TextBox);
			this.AdminTelGroupBox.Name = "AdminTelGroupBox";
			this.AdminTelGroupBox.TabStop = false;
			// 
			// SetAdminTelToAllButton
			// 
			resources.ApplyResources(this.SetAdminTelToAllButton, "SetAdminTelToAllButton");
			this.SetAdminTelToAllButton.Name = "SetAdminTelToAllButton";
			this.SetAdminTelToAllButton.UseVisualStyleBackColor = true;
			this.SetAdminTelToAllButton.Click += new System.EventHandler(this.SetAdminTelToAllButton_Click);
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// AdminTel2TextBox
			// 
			resources.ApplyResources(this.AdminTel2TextBox, "AdminTel2TextBox");
			this.AdminTel2TextBox.Name = "AdminTel2TextBox";
			this.AdminTel2TextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
			// 
			// AdminTel1TextBox
			// 
			resources.ApplyResources(this.AdminTel1TextBox, "AdminTel1TextBox");
			this.AdminTel1TextBox.Name = "AdminTel1TextBox";
			this.AdminTel1TextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
			// 
			// SecurityParametersGroupBox
			// 
			resources.ApplyResources(this.SecurityParametersGroupBox, "SecurityParametersGroupBox");
			this.SecurityParametersGroupBox.Controls.Add(this.EngineStopButton);
			this.SecurityParametersGroupBox.Controls.Add(this.AlarmResetButton);
			this.SecurityParametersGroupBox.Controls.Add(this.SecurityStatusPictureBox);
			this.SecurityParametersGroupBox.Controls.Add(this.ReinitializeUR03Label);
			this.SecurityParametersGroupBox.Controls.Add(this.ReinitializeUR03Button);
			this.SecurityParametersGroupBox.Name = "SecurityParametersGroupBox";
			this.SecurityParametersGroupBox.TabStop = false;
			// 
			// EngineStopButton
			// 
			resources.ApplyResources(this.EngineStopButton, "EngineStopButton");
			this.EngineStopButton.Name = "EngineStopButton";
			this.EngineStopButton.UseVisualStyleBackColor = true;
			this.EngineStopButton.Click += new System.EventHandler(this.EngineStopButton_Click);
			// 
			// AlarmResetButton
			// 
			resources.ApplyResources(this.AlarmResetButton, "AlarmResetButton");
			this.AlarmResetButton.Name = "AlarmResetButton";
			this.AlarmResetButton.UseVisualStyleBackColor = true;
			this.AlarmResetButton.Click += new System.EventHandler(this.AlarmResetButton_Click);
			// 
			// SecurityStatusPictureBox
			// 
			resources.ApplyResources(this.SecurityStatusPictureBox, "SecurityStatusPictureBox");
			this.SecurityStatusPictureBox.Name = "SecurityStatusPictureBox";
			this.SecurityStatusPictureBox.TabStop = false;
			// 
			// ReinitializeUR03Label
			// 
			resources.ApplyResources(this.ReinitializeUR03Label, "ReinitializeUR03Label");
			this.ReinitializeUR03Label.Name = "ReinitializeUR03Label";
			// 
			// ReinitializeUR03Button
			// 
			resources.ApplyResources(this.ReinitializeUR03Button, "ReinitializeUR03Button");
			this.ReinitializeUR03Button.Name = "ReinitializeUR03Button";
			this.ReinitializeUR03Button.UseVisualStyleBackColor = true;
			this.ReinitializeUR03Button.Click += new System.EventHandler(this.ReinitializeUR03Button_Click);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.ConfigurationTrackColor);
			this.groupBox1.Controls.Add(this.label13);
			this.groupBox1.Controls.Add(this.ConfigurationTrackWidth);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// ConfigurationTrackColor
			// 
			resources.ApplyResources(this.ConfigurationTrackColor, "ConfigurationTrackColor");
			this.ConfigurationTrackColor.BackColor = global::System.Drawing.SystemColors.ActiveCaption;
			this.ConfigurationTrackColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ConfigurationTrackColor.Name = "ConfigurationTrackColor";
			this.ConfigurationTrackColor.UseVisualStyleBackColor = false;
			this.ConfigurationTrackColor.Click += new System.EventHandler(this.ConfigurationTrackColor_Click);
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// ConfigurationTrackWidth
			// 
			resources.ApplyResources(this.ConfigurationTrackWidth, "ConfigurationTrackWidth");
			this.ConfigurationTrackWidth.Name = "ConfigurationTrackWidth";
			this.ConfigurationTrackWidth.Leave += new System.EventHandler(this.ConfigurationTrackWidth_Leave);
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// UR03DevicePropertiesForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.SecurityParametersGroupBox);
			this.Controls.Add(this.AdminTelGroupBox);
			this.Controls.Add(this.CanselButton);
			this.Controls.Add(this.FuelConsumptionGroupBox);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.ParametersGroupBox);
			this.Controls.Add(this.NameUR03DeviceGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UR03DevicePropertiesForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.PropertiesUR03DeviceForm_Load);
			this.NameUR03DeviceGroupBox.ResumeLayout(false);
			this.NameUR03DeviceGroupBox.PerformLayout();
			this.ParametersGroupBox.ResumeLayout(false);
			this.ParametersGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.UR03ConnectIntervalUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.UR03LogIntervalUpDown)).EndInit();
			this.FuelConsumptionGroupBox.ResumeLayout(false);
			this.FuelConsumptionGroupBox.PerformLayout();
			this.AdminTelGroupBox.ResumeLayout(false);
			this.AdminTelGroupBox.PerformLayout();
			this.SecurityParametersGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.SecurityStatusPictureBox)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The device is only stored here; the controls are filled from it later, in the Load
		/// handler.
		/// </summary>
		public UR03DevicePropertiesForm(Ur03Device device_data)
		{
			m_device_data = device_data;
			InitializeComponent();
		}

		/// <summary>
		/// ShowDialog blocks until the form closes. The instance is then disposed and the static
		/// reference cleared.
		/// </summary>
		public static void ShowForm(Ur03Device device_data)
		{
			if (m_form != null)
				m_form.Activate();

			m_form = new UR03DevicePropertiesForm(device_data);
			m_form.ShowDialog();

			m_form.Dispose();
			m_form = null;
		}

		private void PropertiesUR03DeviceForm_Load(object sender, System.EventArgs e)
		{
			// The title pairs the translated caption with the device IMEI, so two open devices can
			// be told apart.
			Text = string.Format("{0} [IMEI: {1}]", Language.Translate("DevicePropertiesUR03"), m_device_data.Imei);
			// The loaded name is kept so update_all_device_lists can detect a rename.
			UR03DeviceNameTextBox.Text = m_initial_davice_name = m_device_data.Name;
			// Description and fuel consumption are read from the database by IMEI, not from the
			// device object.
			UR03DeviceDescTextBox.Text = Db.Ur03DataBase.GetDeviceDesc(m_device_data.Imei);

			// "00.0" pads and rounds with the current culture's separator, so 12.34 shows as
			// "12.3".
			UR03FuelConsumptionTextBox.Text = Db.Ur03DataBase.GetFuelConsumption(m_device_data.Imei).ToString("00.0");
			// An empty config or an interval above the maximum loads the default of 60 instead.
			UR03LogIntervalUpDown.Value = (!m_device_data.UsrConfig.IsEmpty() && (m_device_data.UsrConfig.LogInterval <= Ur03DeviceConfig.MaxLogIntervalInSec)) ? m_device_data.UsrConfig.LogInterval : 60;
			// The two flags are copied even when the config is empty, with no range check like the
			// intervals get.
			UR03PowerSaveModeСheckBox.Checked = m_device_data.UsrConfig.power_save_mode;
			UR03MemorySaveModeCheckBox.Checked = m_device_data.UsrConfig.memory_save_mode;
			UR03ConnectIntervalUpDown.Value = (!m_device_data.UsrConfig.IsEmpty() && (m_device_data.UsrConfig.connect_interval <= Ur03DeviceConfig.MaxConnectIntervalInMin)) ? m_device_data.UsrConfig.connect_interval : 10;
			// Setting Value to the designer default of 10 raises no ValueChanged, so the handler
			// is called directly to bring the real-time checkbox and the enabled state in line
			// with the loaded interval.
			UR03ConnectIntervalUpDown_ValueChanged(null, null);
			// Stored numbers carry a leading "8" that the 10-character mask has no room for, so it
			// is stripped before display.
			AdminTel1TextBox.Text = del_rus_tel_prefix(m_device_data.UsrConfig.admin_tel1);
			AdminTel2TextBox.Text = del_rus_tel_prefix(m_device_data.UsrConfig.admin_tel2);
			// Button texts, colors and enabled states depend on flags, so they are set last from
			// the loaded config.
			security_parameters_to_gui();
			reinitialization_parameters_to_gui();

			// Selecting the whole name lets the user type a new name over it at once.
			UR03DeviceNameTextBox.SelectAll();

			// Track width and color come from the main form, with no argument that depends on this
			// device.
			ConfigurationTrackWidth.Text = string.Format("{0}", Program.MF.LoadTrackConfigurationWidth());
			ConfigurationTrackColor.BackColor = Program.MF.LoadTrackConfigurationColor();
		}

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			// Nothing is validated or written unless admin mode is confirmed.
			if (!Headers.CheckAdminMode(true))
				return;

			// Only null or empty is refused, so a name made only of spaces is accepted.
			if (string.IsNullOrEmpty(UR03DeviceNameTextBox.Text))
			{
				MessageBox.Show(Language.Translate("DeviceNameCanNotBeBlank"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			float fuel_consumption = 0;
			// Only a decimal point is allowed: no sign and no thousands separator. The culture
			// matches the "00.0" format used on load, which shows 7.5 as "07.5".
			if (!float.TryParse(UR03FuelConsumptionTextBox.Text, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out fuel_consumption))
			{
				MessageBox.Show(Language.Translate("SetIncorrectFuelConsumption"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// The in-memory device and the database get the new name in the same statement.
			Db.Ur03DataBase.SetDeviceName(m_device_data.Imei, m_device_data.Name = UR03DeviceNameTextBox.Text);
			// These database writes happen before the intervals are range-checked. Those checks
			// never fail, so nothing returns between the writes.
			Db.Ur03DataBase.SetDeviceDesc(m_device_data.Imei, UR03DeviceDescTextBox.Text);
			Db.Ur03DataBase.SetFuelConsumption(m_device_data.Imei, fuel_consumption);

			// An out-of-range value falls back to the designer defaults: 60 for the log interval
			// and 10 for the connect interval.
			m_device_data.UsrConfig.LogInterval = ((UR03LogIntervalUpDown.Value < 1) || (UR03LogIntervalUpDown.Value > Ur03DeviceConfig.MaxLogIntervalInSec)) ? (ushort)60 : (ushort)UR03LogIntervalUpDown.Value;
			m_device_data.UsrConfig.connect_interval = ((UR03ConnectIntervalUpDown.Value < 0) || (UR03ConnectIntervalUpDown.Value > Ur03DeviceConfig.MaxConnectIntervalInMin)) ? (ushort)10 : (ushort)UR03ConnectIntervalUpDown.Value;
			// This runs after the new intervals are written into UsrConfig, so the check sees the
			// edited settings, not the loaded ones.
			if (!m_device_data.UsrConfig.IsRealTimeMode())
				Ur03TrackingHelper.device_delete(m_device_data);

			// The flags are written only to the in-memory config; they reach the database in the
			// SetDeviceConfig call that follows.
			m_device_data.UsrConfig.power_save_mode = UR03PowerSaveModeСheckBox.Checked;
			m_device_data.UsrConfig.memory_save_mode = UR03MemorySaveModeCheckBox.Checked;
			// Only a full 10-digit entry is stored, with "8" put in front, so "0123456789" becomes
			// "80123456789". Any other length clears the stored number.
			m_device_data.UsrConfig.admin_tel1 = check_admin_phone1() ? add_rus_tel_prefix(AdminTel1TextBox.Text) : string.Empty;
			m_device_data.UsrConfig.admin_tel2 = check_admin_phone2() ? add_rus_tel_prefix(AdminTel2TextBox.Text) : string.Empty;
			Db.Ur03DataBase.SetDeviceConfig(m_device_data.Imei, m_device_data.UsrConfig);

			// This runs after the name and config are stored, so the refreshed lists show the
			// saved values.
			update_all_device_lists();
			float track_width;
			// The width is parsed with the current culture. If it fails, the earlier width stays,
			// but the color below is still applied.
			if (float.TryParse(ConfigurationTrackWidth.Text, out track_width))
				Program.MF.SetTrackWidth(track_width);
			Program.MF.SetTrackColor((ConfigurationTrackColor.BackColor));
			Close();
		}

		/// <summary>
		/// Only closes. Changes already stored by the security or group buttons are not undone.
		/// </summary>
		private void CanselButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

	    /// <summary>
	    /// Adds no checks; callers pass only text that passed the 10-character test.
	    /// </summary>
	    private string add_rus_tel_prefix(string s)
	    {
	        return string.Format("8{0}", s);
	    }

	    private string del_rus_tel_prefix(string s)
	    {
	        // Removes one leading '8' to reverse add_rus_tel_prefix, so "80123456789" shows as
	        // "0123456789". Null, empty or other input comes back unchanged.
	        return ((string.IsNullOrEmpty(s)) || (s[0] != '8')) ? s : s.Remove(0, 1);
	    }

		/// <summary>
		/// A partly filled mask gives fewer than 10 characters and fails, so the number is cleared
		/// on save.
		/// </summary>
		private bool check_admin_phone1()
		{
			// TextMaskFormat excludes prompt and literals, so Length counts only the characters
			// typed into the mask.
			return AdminTel1TextBox.Text.Length == 10;
		}

		private bool check_admin_phone2()
		{
			return AdminTel2TextBox.Text.Length == 10;
		}

		private void SetAdminTelToAllButton_Click(object sender, System.EventArgs e)
		{
			if (!Headers.CheckAdminMode(true))
				return;
			if (MessageBox.Show(Language.Translate("AreYouSure"), Language.Translate("GroupOperation"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;
			// Every device gets both numbers overwritten. A box that is not fully filled clears
			// that number on all devices.
			List<Ur03Device> dev_list = Db.Ur03DataBase.GetDeviceList();
			// Both checks are read once before the loop, so every device gets the same result.
			var phone1_enabled = check_admin_phone1();
			var phone2_enabled = check_admin_phone2();
			foreach (var device in dev_list)
			{
				device.UsrConfig.admin_tel1 = phone1_enabled ? add_rus_tel_prefix(AdminTel1TextBox.Text) : string.Empty;
				device.UsrConfig.admin_tel2 = phone2_enabled ? add_rus_tel_prefix(AdminTel2TextBox.Text) : string.Empty;
				Db.Ur03DataBase.SetDeviceConfig(device.Imei, device.UsrConfig);
			}
			// Unlike the other action buttons, this one leaves the dialog open.
			MessageBox.Show(Language.Translate("OperationCompletedSuccessfully"), Language.Translate("GroupOperation"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void EngineStopButton_Click(object sender, System.EventArgs e)
		{
			if (!Headers.CheckAdminMode(true))
				return;
			// The button toggles. Its action depends on the current engine_stop flag, and each
			// direction asks for its own confirmation.
			if (!m_device_data.UsrConfig.engine_stop)
			{
				if (MessageBox.Show(Language.Translate("RemoteStopEngineCanResultInEmergency") + "\t\n\n" + Language.Translate("DoYouReallyWantToStopEngine"), Language.Translate("EngineShutdown"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
					return;
				// The flag goes into the config and then the database; the dialog closes
				// afterwards, so the button captions are not refreshed here.
				m_device_data.UsrConfig.engine_stop = true;
				Db.Ur03DataBase.SetDeviceConfig(m_device_data.Imei, m_device_data.UsrConfig);
				// Main window lists are refreshed so the changed flag shows outside this dialog.
				Program.MF.deviceListsUpdate(false);
			}
			else
			{
				if (MessageBox.Show(Language.Translate("DoYouReallyWantToAllowTheEngineStart"), Language.Translate("EngineStarting"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
					return;
				m_device_data.UsrConfig.engine_stop = false;
				Db.Ur03DataBase.SetDeviceConfig(m_device_data.Imei, m_device_data.UsrConfig);
				Program.MF.deviceListsUpdate(false);
			}
			Close();
		}

		private void AlarmResetButton_Click(object sender, System.EventArgs e)
		{
			// Acts only while the alarm flag is set, which matches the Enabled state set in
			// security_parameters_to_gui.
			if (!m_device_data.UsrConfig.alarm_button || !Headers.CheckAdminMode(true))
				return;
			if (MessageBox.Show(Language.Translate("AreYouSureYouWantToCancelAlarm"), Language.Translate("CancelAlarm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;
			// Clearing the flag and saving is the whole reset; the dialog then closes instead of
			// redrawing the buttons.
			m_device_data.UsrConfig.alarm_button = false;
			Db.Ur03DataBase.SetDeviceConfig(m_device_data.Imei, m_device_data.UsrConfig);
			Program.MF.deviceListsUpdate(false);
			Close();
		}

		private void ReinitializeUR03Button_Click(object sender, System.EventArgs e)
		{
			if (!Headers.CheckAdminMode(true))
				return;
			if (MessageBox.Show(Language.Translate("DoYouReallyWantToReInitializeDeviceUR03"), Language.Translate("ReInitializingDeviceUR03"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;
			// The database request is made first; the in-memory Reinit flag is set only after the
			// call returns.
			Db.Ur03DataBase.ReinitDevice(m_device_data.Imei);
			// Setting Reinit disables the reinitialise button for the rest of this dialog.
			m_device_data.Reinit = true;
			Program.MF.deviceListsUpdate(false);
			// Runs again so both the button and its label are disabled while the confirmation box
			// is shown.
			reinitialization_parameters_to_gui();
			MessageBox.Show(Language.Translate("RequestForRreinitializationHasBeenSuccessfullySent"), Language.Translate("ReInitializingDeviceUR03"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			Close();
		}

		private void security_parameters_to_gui()
		{
			// While the engine is stopped, the button offers to allow the start and is drawn in
			// red.
			EngineStopButton.Text = m_device_data.UsrConfig.engine_stop ? Language.Translate("AllowEngineStart") : Language.Translate("StopEngine");
			EngineStopButton.ForeColor = m_device_data.UsrConfig.engine_stop ? System.Drawing.Color.Red: System.Drawing.SystemColors.WindowText;
			AlarmResetButton.Text = m_device_data.UsrConfig.alarm_button ? Language.Translate("CancelTheAlarm") : Language.Translate("AlarmButtonIsPressed");
			AlarmResetButton.ForeColor = m_device_data.UsrConfig.alarm_button ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
			AlarmResetButton.Enabled = m_device_data.UsrConfig.alarm_button;
			// The alert image shows if either flag is set; ok only when both are clear.
			SecurityStatusPictureBox.Image = (m_device_data.UsrConfig.alarm_button || m_device_data.UsrConfig.engine_stop) ? Resources.alert48x48 : Resources.ok48x48;
		}

		private void reinitialization_parameters_to_gui()
		{
			// Reinitialisation is offered only when an auth warning is present and no request is
			// already pending.
			ReinitializeUR03Button.Enabled = ReinitializeUR03Label.Enabled = (m_device_data.AuthWarning && (!m_device_data.Reinit));
		}

		/// <summary>
		/// Load calls this with null arguments, so it must read only the controls, never sender or
		/// e.
		/// </summary>
		private void UR03ConnectIntervalUpDown_ValueChanged(object sender, EventArgs e)
		{
			// Zero means real-time mode, and the up-down stays disabled while it holds.
			if (UR03ConnectIntervalUpDown.Value == 0)
			{
				UR03RealTimeModeСheckBox.Checked = true;
				UR03ConnectIntervalUpDown.Enabled = false;
			}
			else
			{
				UR03RealTimeModeСheckBox.Checked = false;
				UR03ConnectIntervalUpDown.Enabled = true;
			}
		}

		/// <summary>
		/// This handler and UR03ConnectIntervalUpDown_ValueChanged set each other's control, and
		/// the chain stops once both agree. Checking sets the interval to 0, and ValueChanged then
		/// finds the box already checked. Unchecking always resets the interval to 10, not to its
		/// earlier value.
		/// </summary>
		private void UR03RealTimeModeСheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (UR03RealTimeModeСheckBox.Checked)
			{
				UR03ConnectIntervalUpDown.Value = 0;
				UR03ConnectIntervalUpDown.Enabled = false;
				// The color marks the checkbox state: green while real-time mode is on, blue
				// otherwise.
				UR03RealTimeModeСheckBox.ForeColor = Color.Green;
			}
			else
			{
				UR03ConnectIntervalUpDown.Value = 10;
				UR03ConnectIntervalUpDown.Enabled = true;
				UR03RealTimeModeСheckBox.ForeColor = Color.Blue;
			}
		}

		private void update_all_device_lists()
		{
			// The main lists are refreshed in every case; the block below only runs for a rename
			// while tracking is on.
			Program.MF.deviceListsUpdate(false);

			// After a rename, the entry is removed and re-inserted at the same index so the
			// tracking list shows the new name. The selection then moves back to it.
			if ((m_initial_davice_name != UR03DeviceNameTextBox.Text) && Ur03TrackingHelper.tracking_mode_enabled() && Ur03TrackingHelper.device_exist(m_device_data) && (Program.MF != null))
			{
				Program.MF.ur03tracking_multilist.BeginUpdate();

				// The position is read before deletion so the renamed entry goes back into the
				// same place.
				int index = Ur03TrackingHelper.device_index_of(m_device_data);
				Ur03TrackingHelper.device_delete(m_device_data);
				// A new item is built because the list shows the name given at insertion, here the
				// new m_device_data.Name.
				Ur03TrackingHelper.device_insert(index, new MultilistItem(m_device_data.Name, m_device_data));

				Program.MF.ur03tracking_multilist.EndUpdate();
				// Selection is set after EndUpdate so it applies to the rebuilt list.
				Program.MF.ur03tracking_multilist.SelectedIndex = index;
			}
		}

		private void ConfigurationTrackColor_Click(object sender, EventArgs e)
		{
			// Cancelling the picker keeps the current color.
			ColorDialog ColorDial = new ColorDialog();
			if (ColorDial.ShowDialog() == DialogResult.OK)
			{
				ConfigurationTrackColor.BackColor = ColorDial.Color;
			}
			// Focus moves to the width box, so leaving it later runs the width check.
			ConfigurationTrackWidth.Focus();
		}

		private void ConfigurationTrackWidth_Leave(object sender, EventArgs e)
		{
			float result;
			// Uses the current culture. Invalid input is reported and the box is emptied.
			if (!float.TryParse(ConfigurationTrackWidth.Text, out result))
			{
				// Emptying the box means Save's parse fails too, so the earlier track width is
				// kept.
				MessageBox.Show(Language.Translate("ValueIsIncorrect"), Language.Translate("Attention"));
				ConfigurationTrackWidth.Text = string.Empty;
			}
		}
	}
}
