/*
 * Shows and edits one UR02 device's settings in a modal dialog. On load it fills the controls from
 * the device record passed in, from Ur02DataBase and from the main form's track settings. On Save
 * it checks the input and writes the name, description, fuel consumption and device config back
 * through Ur02DataBase. It then refreshes the main form's device lists and applies the track width
 * and colour. ShowForm is the entry point: it builds the dialog, blocks in ShowDialog until the
 * dialog closes, then disposes it and clears the static reference.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace PELMENIA
{
    public partial class UR02DevicePropertiesForm : Form
    {

        #region  Singleton

        /// <summary>
        /// Static reference to the dialog; it is non-null only between creation and disposal inside
        /// ShowForm.
        /// </summary>
        private static UR02DevicePropertiesForm m_form;

        /// <summary>
        /// ShowDialog is modal, so this call returns only after the dialog closes; the form is then
        /// disposed and cannot be shown again.
        /// </summary>
        public static void ShowForm(ur02device_data device_data)
        {
            if (m_form != null)
            {
                m_form.Activate();
            }

            m_form = new UR02DevicePropertiesForm(device_data);
            m_form.ShowDialog();
            m_form.Dispose();
            m_form = null;
        }
        #endregion

        #region Свойства

        /// <summary>
        /// The caller's device record, kept as given; Save writes the new log interval and
        /// save-mode flags into its device_config object.
        /// </summary>
        private readonly ur02device_data m_device_data;
        #endregion

        #region Конструктор
        public UR02DevicePropertiesForm(ur02device_data device_data)
        {
            m_device_data = device_data;
            // The field is set before InitializeComponent, and the Load handler reads it later, so
            // it must never be left unset.
            InitializeComponent();
        }


        [CLSCompliant(true)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        #endregion

        #region События и методы управления элементами формы
        private void PropertiesUR02DeviceForm_Load(object sender, EventArgs e)
        {
            // The title is the translated caption plus the device id, e.g. "... [ID: 17]".
            Text = string.Format("{0} [ID: {1}]", Language.Translate("DevicePropertiesUR02"), m_device_data.device_id);

            UR02DeviceNameTextBox.Text = m_device_data.device_name;
            UR02DeviceDescTextBox.Text = Ur02DataBase.GetDeviceDesc(m_device_data.device_id);
            // The "00.0" format pads to two integer digits and one decimal in the current culture,
            // e.g. 7.5 becomes "07.5". Save parses the text back with the same culture.
            UR02FuelConsumptionTextBox.Text = Ur02DataBase.GetFuelConsumption(m_device_data.device_id).ToString("00.0");
            // A stored interval outside 1..max_log_interval_sec falls back to 60. This is needed
            // because setting NumericUpDown.Value outside its Minimum/Maximum throws
            // ArgumentOutOfRangeException.
            UR02LogIntervalUpDown.Value = m_device_data.device_config.log_interval > 0 &&
                                          m_device_data.device_config.log_interval <=
                                          ur02device_config.max_log_interval_sec
                                              ? m_device_data.device_config.log_interval
                                              : 60;

            UR02PowerSaveModeСheckBox.Checked = m_device_data.device_config.power_save_mode;
            UR02MemorySaveModeCheckBox.Checked = m_device_data.device_config.memory_save_mode;
            // The name text is pre-selected, so typing replaces it.
            UR02DeviceNameTextBox.SelectAll();

            //SETUP конфигурация трека 
            ConfigurationTrackWidth.Text = string.Format("{0}", Program.MF.LoadTrackConfigurationWidth());
            ConfigurationTrackColor.BackColor = Program.MF.LoadTrackConfigurationColor();

        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Each check that fails returns with the dialog still open and nothing written. The
            // checks run in order: admin mode, a non-empty name, then a parsable fuel value.
            if (!Headers.CheckAdminMode(true))
            {
                return;
            }

            if (String.IsNullOrEmpty(UR02DeviceNameTextBox.Text))
            {
                MessageBox.Show(Language.Translate("DeviceNameCanNotBeBlank"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            float fuelConsumption = 0;
            // With only AllowDecimalPoint, signs, group separators and surrounding spaces are
            // rejected, e.g. "-5" or " 5" fail and show the warning.
            if (!float.TryParse(UR02FuelConsumptionTextBox.Text, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out fuelConsumption))
            {
                MessageBox.Show(Language.Translate("SetIncorrectFuelConsumption"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            Ur02DataBase.UpdateDeviceNameAndDesc(m_device_data.device_id, UR02DeviceNameTextBox.Text, UR02DeviceDescTextBox.Text);
            Ur02DataBase.SetFuelConsumptionOn100km(m_device_data.device_id, fuelConsumption);

            // The value is range-checked again before narrowing to ushort, so the cast cannot
            // wrap.
            m_device_data.device_config.log_interval = UR02LogIntervalUpDown.Value >= 1 && UR02LogIntervalUpDown.Value <= ur02device_config.max_log_interval_sec
                ? (ushort)UR02LogIntervalUpDown.Value
                : (ushort)60;
            m_device_data.device_config.power_save_mode = UR02PowerSaveModeСheckBox.Checked;
            m_device_data.device_config.memory_save_mode = UR02MemorySaveModeCheckBox.Checked;
            Ur02DataBase.SetDeviceConfig(m_device_data.device_id, m_device_data.device_config);

            // The lists are refreshed after the database writes, so the new name is shown.
            Program.MF.deviceListsUpdate(false);

            //SETUP конфигурация трека 

            float trackWidth;
            // A width that does not parse is skipped without a message, while the colour is always
            // applied.
            if (float.TryParse(ConfigurationTrackWidth.Text, out trackWidth))
            {
                Program.MF.SetTrackWidth(trackWidth);
            }
            Program.MF.SetTrackColor(ConfigurationTrackColor.BackColor);
            Close();

        }

        private void CanselButton_Click(object sender, EventArgs e)
        {
            Close();
        }
        
        private void ConfigurationTrackColor_Click(object sender, EventArgs e)
        {
            ColorDialog p_ColorDialog = new ColorDialog();
            if (p_ColorDialog.ShowDialog() == DialogResult.OK)
            {
                ConfigurationTrackColor.BackColor = p_ColorDialog.Color;
            }
            // Focus moves to the width box afterwards, so its Leave check runs when the user moves
            // on from there.
            ConfigurationTrackWidth.Focus();
        }

        private void ConfigurationTrackWidth_Leave(object sender, EventArgs e)
        {
            float trackSize;
            // Text that does not parse is cleared after the warning. An empty box then also fails
            // to parse in Save, so the track width stays unchanged.
            if (!(float.TryParse(ConfigurationTrackWidth.Text,out trackSize)))
            {
                MessageBox.Show(Language.Translate("ValueIsIncorrect"), Language.Translate("Attention"));
                ConfigurationTrackWidth.Text = string.Empty;
            }
        }

        #endregion

    }
}
