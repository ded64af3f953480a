/*
 * Dialog for editing a fuel calibration table, where each grid row pairs a sensor reading with a
 * volume in litres. Rows are written back as Points whose X is the reading passed through
 * FuelCalibrationBase.HwSensorToHwUr and whose Y is litres times 1000. CellBeginEdit snapshots the
 * row, and CellEndEdit normalizes the edited cell. VerifyValues then rejects duplicate readings or
 * volumes outside their neighbours, and rebuilds the list with BuildPoints on success. OK rebuilds
 * once more and closes only when at least two rows are valid.
 */
namespace PELMENIA
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    public class FormCalibrationFuel : Form
    {
        /// <summary>
        /// Upper limit of the reading column: CheckColumnUE clamps larger entries to it, and
        /// VerifyValues uses it as X of its upper bound point.
        /// </summary>
        private const int _hwUnitMax = 1023;
        /// <summary>
        /// Upper limit of the litre column in CheckColumnLitre, also used as Y of the upper bound
        /// point in VerifyValues.
        /// </summary>
        private const int _mLitreMax = 100000000;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.DataGridView pointsView;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        /// <summary>
        /// The caller's own list, cleared and refilled by BuildPoints; because VerifyValues calls
        /// BuildPoints after each accepted edit, the caller's list already holds those edits before
        /// OK is pressed.
        /// </summary>
        private List<Point> _points;

        /// <summary>
        /// Snapshot of the row being edited, taken in pointsView_CellBeginEdit. RecoverUE and
        /// RecoverLitre write these strings back, and the Check methods overwrite them with the
        /// limit when a value is too large.
        /// </summary>
        private int _saveRowIndex;
        private string _saveUE = String.Empty;
        private string _saveLitre = String.Empty;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The Cancel button closes the dialog with DialogResult.Cancel by itself, while OK goes
        /// through buttonOk_Click; cells default to the N0 format, and neither column can be
        /// sorted, so row order stays as entered.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCalibrationFuel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.pointsView = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pointsView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // pointsView
            // 
            resources.ApplyResources(this.pointsView, "pointsView");
            this.pointsView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.pointsView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.Format = "N0";
            dataGridViewCellStyle1.NullValue = null;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.pointsView.DefaultCellStyle = dataGridViewCellStyle1;
            this.pointsView.Name = "pointsView";
            this.pointsView.RowTemplate.DefaultCellStyle.NullValue = null;
            this.pointsView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.pointsView_CellBeginEdit);
            this.pointsView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.pointsView_CellEndEdit);
            this.pointsView.Resize += new System.EventHandler(this.pointsView_Resize);
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.MaxInputLength = 10;
            this.Column1.Name = "Column1";
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.MaxInputLength = 20;
            this.Column2.Name = "Column2";
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // FormCalibrationFuel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pointsView);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.MinimizeBox = false;
            this.Name = "FormCalibrationFuel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.pointsView)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The caller's list is edited in place. Y is shown as whole and hundredths with the
        /// culture's decimal separator (read back by BuildPoints): for example, 12345 is shown as "12.34".
        /// </summary>
        public FormCalibrationFuel(string caption, ref List<Point> points)
        {
            InitializeComponent();

            Text = caption;
            _points = points;

            foreach (Point p in _points)
            {
                // The reading is shown through HwUrToHwSensor, and BuildPoints converts it back
                // with HwSensorToHwUr.
                pointsView.Rows.Add(FuelCalibrationBase.HwUrToHwSensor(p.X).ToString(), (p.Y / 1000).ToString() + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + ((p.Y % 1000) / 10).ToString("00"));
            }

            ResizeWidth();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Rebuild from the grid first, so the count below reflects only rows that parse.
            BuildPoints();

            // Fewer than two valid rows leave the caller with an empty list and keep the dialog
            // open.
            if (_points.Count < 2)
            {
                _points.Clear();

                MessageBox.Show(this, Language.Translate("NotEnoughDataAMinimumOf2Records") + '\t',
                    Language.Translate("Attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void BuildPoints()
        {
            _points.Clear();

            // Rows with an empty cell are skipped, which covers the blank row for new entries;
            // rows that fail to parse are dropped silently.
            for (int i = 0; i < pointsView.Rows.Count; i++)
            {
                if (pointsView[0, i].Value != null && pointsView[1, i].Value != null)
                {
                    try
                    {
                        var ue = Convert.ToInt32(pointsView[0, i].Value.ToString().Trim());
                        double litrValue = Convert.ToDouble(pointsView[1, i].Value.ToString().Trim());
                        // Litres become thousandths with rounding, e.g. 12.345 gives 12345.
                        var litr = Convert.ToInt32(litrValue * 1000);
                        _points.Add(new Point(FuelCalibrationBase.HwSensorToHwUr(ue), litr));
                    }
                    catch (FormatException)
                    {
                        // ignored
                    }
                }
            }

            // Sorted by X, so VerifyValues can find the neighbours of a reading in one pass.
            _points.Sort(new PointSort(PointSort.Mode.X));
        }

        private void pointsView_Resize(object sender, EventArgs e)
        {
            ResizeWidth();
        }

        private void ResizeWidth()
        {
            // The first column gets 30% of the grid width, and the second gets the rest less the
            // row header and 2 pixels; e.g. a width of 400 with a 41-pixel header gives 120 and
            // 237.
            float width = 0.3f * pointsView.Width;
            pointsView.Columns[0].Width = Convert.ToInt32(width);
            width = pointsView.Width - width - pointsView.RowHeadersWidth - 2;
            pointsView.Columns[1].Width = Convert.ToInt32(width);
        }

        private void pointsView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The edited column is normalized first, then the whole row is checked.
            if (e.ColumnIndex == 0)
            {
                CheckColumnUE(e.RowIndex);
            }
            else if (e.ColumnIndex == 1)
            {
                CheckColumnLitre(e.RowIndex);
            }

            VerifyValues(e.RowIndex);
        }

        private void CheckColumnUE(int positionRow)
        {
            var value = pointsView[0, positionRow].Value;
            string strUE = value == null ? String.Empty : value.ToString();
            strUE = strUE.Trim();
            uint valueUE = 0;
            try
            {
                // Negatives, fractions and text all fail here and land in the catch below; leading
                // zeros are dropped, e.g. "007" becomes "7".
                valueUE = Convert.ToUInt32(strUE);
                strUE = valueUE.ToString();

                // When the value is too large, the stored fallback is replaced by the limit, so
                // the catch puts 1023 in the cell instead of the earlier value.
                if (valueUE > _hwUnitMax)
                {
                    _saveUE = _hwUnitMax.ToString();
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, Language.Translate("InvalidFormatInputDataOrValueHigh") + '\t',
                    Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                // Otherwise the text held before editing is restored.
                strUE = _saveUE;
            }

            pointsView.Rows[positionRow].Cells[0].Value = strUE;

        }

        private void CheckColumnLitre(int positionRow)
        {
            var info = Thread.CurrentThread.CurrentCulture.NumberFormat;
            var value = pointsView[1, positionRow].Value;
            string strLitre = value == null ? String.Empty : value.ToString();
            strLitre = strLitre.Trim();
            // Both point and comma are mapped to the culture's separator, so "12.5" and "12,5"
            // parse alike; the result is then stored with two decimals.
            strLitre = strLitre.Replace(".", info.NumberDecimalSeparator);
            strLitre = strLitre.Replace(",", info.NumberDecimalSeparator);
            double valueLitre = 0;
            try
            {
                valueLitre = Convert.ToDouble(strLitre);
                strLitre = valueLitre.ToString("0.00");

                if (valueLitre > _mLitreMax)
                {
                    // Same pattern as the reading column: an oversized volume becomes the limit,
                    // written with two decimals.
                    _saveLitre = _mLitreMax.ToString("0.00");
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, Language.Translate("InvalidFormatInputDataOrValueHigh") + '\t',
                    Language.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                strLitre = _saveLitre;
            }

            pointsView.Rows[positionRow].Cells[1].Value = strLitre;
        }

        private void VerifyValues(int positionRow)
        {
            var prev = new Point(0, 0);
            var next = new Point(_hwUnitMax, _mLitreMax);
            int valueUE;
            int valueLitre;

            double doubleValue;
            var cell0 = pointsView[0, positionRow].Value;
            // With no reading in the row, only the litre text is restored and no further check
            // runs.
            if (cell0 == null || double.TryParse(pointsView[0, positionRow].ToString(), out doubleValue))
            {
                RecoverLitre();
                return;
            }

            int.TryParse(cell0.ToString(), out valueUE);
            valueUE = FuelCalibrationBase.HwSensorToHwUr(valueUE);
            // A duplicate reading has already been reported and undone by CheckPointsEqual.
            if (!CheckPointsEqual())
            {
                return;
            }


            var cell1 = pointsView[1, positionRow].Value;
            // An empty or unparsable volume is left for BuildPoints to skip.
            if (cell1 == null || cell1.ToString() == String.Empty)
            {
                return;
            }

            double doubleValueLitre;
            if (!double.TryParse(cell1.ToString(), out doubleValueLitre))
            {
                return;
            }

            // Converted to thousandths to match Y in _points.
            valueLitre = Convert.ToInt32(doubleValueLitre * 1000);

            // _points is sorted by X, so next becomes the first point above this reading and prev
            // the last point below it, skipping the row's own entry; the defaults bound both ends.
            // E.g. with points (100, 5000) and (300, 20000), a reading that converts to 200 with
            // 10.5 litres gives 10500, which lies inside 5000..20000, so the list is rebuilt.
            foreach (Point p in _points)
            {
                if (p.X > valueUE)
                {
                    next = p;
                    break;
                }

                if (p.X != valueUE)
                {
                    prev = p;
                }
            }

            // Volumes must not decrease as readings grow.
            if (prev.Y <= valueLitre && valueLitre <= next.Y)
            {
                BuildPoints();
            }
            else
            {
                MessageBox.Show(this, Language.Translate("TheValueEnteredIsNotCorrect") + '\n' +
                    string.Format(Language.Translate("ForCurrentRecordRangeOfValuesFromToLiters"), prev.Y / 1000, next.Y / 1000),
                    Language.Translate("Attention"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                // Both cells of the row return to their values from before the edit.
                RecoverLitre();
                RecoverUE();
            }
        }

        private bool CheckPointsEqual()
        {
            // Each pair of rows is compared once. Texts that do not parse count as 0, and leading
            // zeros are ignored, so "05" and "5" clash.
            for (int i = 0; i < pointsView.Rows.Count - 1; i++)
            {
                int numberPtI;
                int.TryParse(pointsView[0, i].Value.ToString().Trim(), out numberPtI);
                for (int j = i + 1; j < pointsView.Rows.Count; j++)
                {
                    if (pointsView[0, j].Value == null) continue;
                    int numberPtJ;
                    int.TryParse(pointsView[0, j].Value.ToString().Trim(), out numberPtJ);
                    if (numberPtJ != numberPtI) continue;
                    MessageBox.Show(this, Language.Translate("ItIsUnacceptableToUseSameUE") + " " + numberPtJ, Language.Translate("Attention"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    RecoverUE();
                    return false;
                }
            }

            return true;
        }

        private void pointsView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var cellUE = pointsView[0, e.RowIndex].Value;
            var cellLitr = pointsView[1, e.RowIndex].Value;
            _saveUE = cellUE == null ? String.Empty : cellUE.ToString();
            _saveLitre = cellLitr == null ? String.Empty : cellLitr.ToString();

            _saveRowIndex = e.RowIndex;
            // Only the litre column is guarded: it cannot be edited until the row has a reading,
            // and the selection moves to the reading cell instead.
            if (e.ColumnIndex != 1)
            {
                return;
            }

            if (pointsView[0, e.RowIndex].Value != null && pointsView[0, e.RowIndex].Value.ToString() != String.Empty)
            {
                return;
            }

            e.Cancel = true;
            pointsView[1, e.RowIndex].Selected = false;
            pointsView[0, e.RowIndex].Selected = true;
        }

        private void RecoverUE()
        {
            pointsView[0, _saveRowIndex].Value = _saveUE;
        }

        private void RecoverLitre()
        {
            pointsView[1, _saveRowIndex].Value = _saveLitre;
        }
    }
}
