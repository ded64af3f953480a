/*
 * Collects a daily time window and a fuel-change level for a report, keeping them in the INI file
 * between runs. On load the boxes and track bar are filled from the INI file, and the generate
 * button is enabled only when both time texts pass ChechTimeMask; every key release in either box
 * repeats that check. Clicking the button writes the values back and, through its OK dialog
 * result, closes the form, after which the caller reads GetStartTime, GetEndTime and
 * GetChangesLevelFuel. Escape closes the form without saving anything.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace PELMENIA.forms
{
    public class ReportConfigForm : Form
    {
        #region Attributes
        /// <summary>
        /// Used both by the reset button and as fallbacks when the INI file has no stored times;
        /// through GetEndTime, "23:59" becomes 23:59:59, covering the whole day.
        /// </summary>
        private const string TIME_MIN = "00:00";
        private const string TIME_MAX = "23:59";

        private IContainer components;

        private Button GenerateReport;
        private TrackBar ChangesLevelFuel;
        private GroupBox groupBox1;
        private Label label7;
        private Label label6;
        private Label label5;
        private GroupBox groupBox2;
        private Label label1;
        private MaskedTextBox StartTime;
        private Button SetDefaultTime;
        private MaskedTextBox EndTime;
        private Label label2;
        #endregion

        #region Accessors
        /// <summary>
        /// Seconds are always zero here, e.g. "06:15" gives 06:15:00, so the start minute is
        /// included from its first second.
        /// </summary>
        public TimeSpan GetStartTime()
        {
            return StringToTimeSpan(StartTime.Text);
        }

        public TimeSpan GetEndTime()
        {
            // Days is carried over because ChechTimeMask accepts hour 24: "24:00" parses to one
            // day, and the result is 1.00:00:59.
            TimeSpan pom = StringToTimeSpan(EndTime.Text);
            // The end time is stretched to the last second of its minute so that minute counts as
            // included, e.g. "17:30" → 17:30:59.
            return new TimeSpan(pom.Days, pom.Hours, pom.Minutes, 59); //konec poslední minuty
        }

        private TimeSpan StringToTimeSpan(string line)
        {
            string[] pom = line.Split(':');

            // Expects "H:mm"-style text; int.Parse throws on anything else. Callers depend on the
            // button being enabled only after ChechTimeMask has accepted both boxes.
            return new TimeSpan(int.Parse(pom[0]), int.Parse(pom[1]), 0);
        }

        /// <summary>
        /// Stays within 1–5, the Minimum and Maximum set in InitializeComponent.
        /// </summary>
        public int GetChangesLevelFuel()
        {
            return ChangesLevelFuel.Value;
        }
        #endregion

        public ReportConfigForm()
        {
            InitializeComponent();
        }

        private void SetDefaultTime_Click(object sender, EventArgs e)
        {
            this.StartTime.Text = TIME_MIN;
            this.EndTime.Text = TIME_MAX;
            // The defaults always pass the time check, so the button is enabled without
            // re-checking.
            GenerateReport.Enabled = true;
        }

        private bool ChechTimeMask(string text)
        {
            // Needs at least 4 characters, exactly one colon and two integers, with hour ≤ 24 and
            // minute ≤ 59; "7:30" passes.
            if (text.Length >= 4)
            {
                string[] pom = text.Split(':');
                if (pom.Length != 2)
                {
                    return false;
                }
                foreach (string substr in pom)
                {
                    int dummy;
                    if (!int.TryParse(substr, out dummy))
                    {
                        return false;
                    }
                }
                // These int.Parse calls cannot throw, because TryParse has already accepted both
                // parts.
                if (int.Parse(pom[0]) <= 24 && int.Parse(pom[1]) <= 59)
                {
                    return true;
                }
            }
            return false;
        }

        private void StartTime_KeyUp(object sender, KeyEventArgs e)
        {
            // Both boxes share this handler, so the button is enabled only when both times pass
            // the check.
            GenerateReport.Enabled = ChechTimeMask(StartTime.Text) && ChechTimeMask(EndTime.Text);
        }

        private void ReportConfigForm_Load(object sender, EventArgs e)
        {
            this.StartTime.Text = Headers.INIFile.ReadString("report_day_start_time", TIME_MIN);
            this.EndTime.Text = Headers.INIFile.ReadString("report_day_end_time", TIME_MAX);

            // Values from the INI file may be malformed, so the button state is computed here, not
            // assumed.
            this.GenerateReport.Enabled = ChechTimeMask(this.StartTime.Text) && ChechTimeMask(this.EndTime.Text);

            // The track bar accepts only 1–5; 3 is also the designer default.
            this.ChangesLevelFuel.Value = Headers.INIFile.ReadInt("changes_level_fuel", 3);
        }

        /// <summary>
        /// GenerateReport has DialogResult OK, so on a modal form the dialog closes after this
        /// handler and the caller sees OK.
        /// </summary>
        private void GenerateReport_Click(object sender, EventArgs e)
        {
            // Settings are saved only when the report is requested; closing with Escape keeps the
            // old values.
            Headers.INIFile.WriteString("report_day_start_time", this.StartTime.Text);
            Headers.INIFile.WriteString("report_day_end_time", this.EndTime.Text);
            Headers.INIFile.WriteInt("changes_level_fuel", this.ChangesLevelFuel.Value);
        }

        private void GenerateReport_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 27 is Escape. With KeyPreview set, the form-level handler sees it as well.
            if (e.KeyChar == (char)27)
            {
                this.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Because KeyPreview is true, Escape pressed in any child control reaches this handler
        /// first. Closing here skips GenerateReport_Click, so nothing is written to the INI file.
        /// </summary>
        private void ReportConfigForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)27)
            {
                this.Close();
                e.Handled = true;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportConfigForm));
            this.GenerateReport = new System.Windows.Forms.Button();
            this.ChangesLevelFuel = new System.Windows.Forms.TrackBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.StartTime = new System.Windows.Forms.MaskedTextBox();
            this.SetDefaultTime = new System.Windows.Forms.Button();
            this.EndTime = new System.Windows.Forms.MaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ChangesLevelFuel)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // GenerateReport
            // 
            resources.ApplyResources(this.GenerateReport, "GenerateReport");
            this.GenerateReport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.GenerateReport.Name = "GenerateReport";
            this.GenerateReport.UseVisualStyleBackColor = true;
            this.GenerateReport.Click += new System.EventHandler(this.GenerateReport_Click);
            // 
            // ChangesLevelFuel
            // 
            resources.ApplyResources(this.ChangesLevelFuel, "ChangesLevelFuel");
            this.ChangesLevelFuel.Maximum = 5;
            this.ChangesLevelFuel.Minimum = 1;
            this.ChangesLevelFuel.Name = "ChangesLevelFuel";
            this.ChangesLevelFuel.Value = 3;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.ChangesLevelFuel);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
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
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.StartTime);
            this.groupBox2.Controls.Add(this.SetDefaultTime);
            this.groupBox2.Controls.Add(this.EndTime);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // StartTime
            // 
            resources.ApplyResources(this.StartTime, "StartTime");
            this.StartTime.Name = "StartTime";
            this.StartTime.ValidatingType = typeof(System.DateTime);
            this.StartTime.KeyUp += new System.Windows.Forms.KeyEventHandler(this.StartTime_KeyUp);
            // 
            // SetDefaultTime
            // 
            resources.ApplyResources(this.SetDefaultTime, "SetDefaultTime");
            this.SetDefaultTime.Name = "SetDefaultTime";
            this.SetDefaultTime.UseVisualStyleBackColor = true;
            this.SetDefaultTime.Click += new System.EventHandler(this.SetDefaultTime_Click);
            // 
            // EndTime
            // 
            resources.ApplyResources(this.EndTime, "EndTime");
            this.EndTime.Name = "EndTime";
            this.EndTime.ValidatingType = typeof(System.DateTime);
            this.EndTime.KeyUp += new System.Windows.Forms.KeyEventHandler(this.StartTime_KeyUp);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ReportConfigForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.GenerateReport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportConfigForm";
            this.Load += new System.EventHandler(this.ReportConfigForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ReportConfigForm_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.ChangesLevelFuel)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }


}
