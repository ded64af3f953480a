namespace PELMENIA
{
	partial class DownloadForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadForm));
			this.DownloadProgressBar = new System.Windows.Forms.ProgressBar();
			this.StatusLabel = new System.Windows.Forms.Label();
			this.CanselButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// DownloadProgressBar
			// 
			resources.ApplyResources(this.DownloadProgressBar, "DownloadProgressBar");
			this.DownloadProgressBar.Name = "DownloadProgressBar";
			// 
			// StatusLabel
			// 
			resources.ApplyResources(this.StatusLabel, "StatusLabel");
			this.StatusLabel.Name = "StatusLabel";
			// 
			// CanselButton
			// 
			resources.ApplyResources(this.CanselButton, "CanselButton");
			this.CanselButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CanselButton.Name = "CanselButton";
			this.CanselButton.UseVisualStyleBackColor = true;
			this.CanselButton.Click += new System.EventHandler(this.CanselButton_Click);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.DownloadProgressBar);
			this.groupBox1.Controls.Add(this.StatusLabel);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// timer
			// 
			this.timer.Interval = 200;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// DownloadForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.CanselButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DownloadForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.DownloadForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ProgressBar DownloadProgressBar;
		private System.Windows.Forms.Label StatusLabel;
		private System.Windows.Forms.Button CanselButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Timer timer;
	}
}
