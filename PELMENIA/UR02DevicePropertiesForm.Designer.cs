using System.ComponentModel;
using System.Windows.Forms;

namespace PELMENIA
{
    partial class UR02DevicePropertiesForm
    {
        private GroupBox NameUR02DeviceGroupBox;
        private TextBox UR02DeviceNameTextBox;
        private Label label2;
        private TextBox UR02DeviceDescTextBox;
        private Label label3;
        private GroupBox ParametersGroupBox;
        private Label label5;
        private Label label4;
        private NumericUpDown UR02LogIntervalUpDown;
        private Button SaveButton;
        private GroupBox FuelConsumptionGroupBox;
        private MaskedTextBox UR02FuelConsumptionTextBox;
        private Label label7;
        private Label label6;
        private CheckBox UR02MemorySaveModeCheckBox;
        private CheckBox UR02PowerSaveModeСheckBox;
        private Button CanselButton;
        private GroupBox groupBox1;
        private Button ConfigurationTrackColor;
        private Label label13;
        private TextBox ConfigurationTrackWidth;
        private Label label12;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UR02DevicePropertiesForm));
            this.NameUR02DeviceGroupBox = new GroupBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.UR02DeviceDescTextBox = new TextBox();
            this.UR02DeviceNameTextBox = new TextBox();
            this.ParametersGroupBox = new GroupBox();
            this.UR02MemorySaveModeCheckBox = new CheckBox();
            this.UR02PowerSaveModeСheckBox = new CheckBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.UR02LogIntervalUpDown = new NumericUpDown();
            this.SaveButton = new Button();
            this.FuelConsumptionGroupBox = new GroupBox();
            this.label7 = new Label();
            this.label6 = new Label();
            this.UR02FuelConsumptionTextBox = new MaskedTextBox();
            this.CanselButton = new Button();
            this.groupBox1 = new GroupBox();
            this.ConfigurationTrackColor = new Button();
            this.label13 = new Label();
            this.ConfigurationTrackWidth = new TextBox();
            this.label12 = new Label();
            this.NameUR02DeviceGroupBox.SuspendLayout();
            this.ParametersGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.UR02LogIntervalUpDown)).BeginInit();
            this.FuelConsumptionGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // NameUR02DeviceGroupBox
            // 
            resources.ApplyResources(this.NameUR02DeviceGroupBox, "NameUR02DeviceGroupBox");
            this.NameUR02DeviceGroupBox.Controls.Add(this.label3);
            this.NameUR02DeviceGroupBox.Controls.Add(this.label2);
            this.NameUR02DeviceGroupBox.Controls.Add(this.UR02DeviceDescTextBox);
            this.NameUR02DeviceGroupBox.Controls.Add(this.UR02DeviceNameTextBox);
            this.NameUR02DeviceGroupBox.Name = "NameUR02DeviceGroupBox";
            this.NameUR02DeviceGroupBox.TabStop = false;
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
            // UR02DeviceDescTextBox
            // 
            resources.ApplyResources(this.UR02DeviceDescTextBox, "UR02DeviceDescTextBox");
            this.UR02DeviceDescTextBox.Name = "UR02DeviceDescTextBox";
            // 
            // UR02DeviceNameTextBox
            // 
            resources.ApplyResources(this.UR02DeviceNameTextBox, "UR02DeviceNameTextBox");
            this.UR02DeviceNameTextBox.Name = "UR02DeviceNameTextBox";
            // 
            // ParametersGroupBox
            // 
            resources.ApplyResources(this.ParametersGroupBox, "ParametersGroupBox");
            this.ParametersGroupBox.Controls.Add(this.UR02MemorySaveModeCheckBox);
            this.ParametersGroupBox.Controls.Add(this.UR02PowerSaveModeСheckBox);
            this.ParametersGroupBox.Controls.Add(this.label5);
            this.ParametersGroupBox.Controls.Add(this.label4);
            this.ParametersGroupBox.Controls.Add(this.UR02LogIntervalUpDown);
            this.ParametersGroupBox.Name = "ParametersGroupBox";
            this.ParametersGroupBox.TabStop = false;
            // 
            // UR02MemorySaveModeCheckBox
            // 
            resources.ApplyResources(this.UR02MemorySaveModeCheckBox, "UR02MemorySaveModeCheckBox");
            this.UR02MemorySaveModeCheckBox.Name = "UR02MemorySaveModeCheckBox";
            this.UR02MemorySaveModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // UR02PowerSaveModeСheckBox
            // 
            resources.ApplyResources(this.UR02PowerSaveModeСheckBox, "UR02PowerSaveModeСheckBox");
            this.UR02PowerSaveModeСheckBox.Name = "UR02PowerSaveModeСheckBox";
            this.UR02PowerSaveModeСheckBox.UseVisualStyleBackColor = true;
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
            // UR02LogIntervalUpDown
            // 
            resources.ApplyResources(this.UR02LogIntervalUpDown, "UR02LogIntervalUpDown");
            this.UR02LogIntervalUpDown.Maximum = new decimal(new int[] { 4095, 0, 0, 0 });
            this.UR02LogIntervalUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.UR02LogIntervalUpDown.Name = "UR02LogIntervalUpDown";
            this.UR02LogIntervalUpDown.Value = new decimal(new int[] { 60, 0, 0, 0 });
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
            this.FuelConsumptionGroupBox.Controls.Add(this.UR02FuelConsumptionTextBox);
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
            // UR02FuelConsumptionTextBox
            // 
            resources.ApplyResources(this.UR02FuelConsumptionTextBox, "UR02FuelConsumptionTextBox");
            this.UR02FuelConsumptionTextBox.Name = "UR02FuelConsumptionTextBox";
            // 
            // CanselButton
            // 
            resources.ApplyResources(this.CanselButton, "CanselButton");
            this.CanselButton.Name = "CanselButton";
            this.CanselButton.UseVisualStyleBackColor = true;
            this.CanselButton.Click += new System.EventHandler(this.CanselButton_Click);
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
            this.ConfigurationTrackColor.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ConfigurationTrackColor.Cursor = Cursors.Hand;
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
            // UR02DevicePropertiesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.CanselButton);
            this.Controls.Add(this.FuelConsumptionGroupBox);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.ParametersGroupBox);
            this.Controls.Add(this.NameUR02DeviceGroupBox);
            this.MinimizeBox = false;
            this.Name = "UR02DevicePropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.PropertiesUR02DeviceForm_Load);
            this.NameUR02DeviceGroupBox.ResumeLayout(false);
            this.NameUR02DeviceGroupBox.PerformLayout();
            this.ParametersGroupBox.ResumeLayout(false);
            this.ParametersGroupBox.PerformLayout();
            ((ISupportInitialize)(this.UR02LogIntervalUpDown)).EndInit();
            this.FuelConsumptionGroupBox.ResumeLayout(false);
            this.FuelConsumptionGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
