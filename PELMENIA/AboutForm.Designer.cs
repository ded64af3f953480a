using System.ComponentModel;
using System.Windows.Forms;

namespace PELMENIA
{
	internal partial class AboutForm : Form
	{
		private IContainer components;
        private PictureBox AboutPictureBox;
        private Button OKButton;
        private Label ProductNameAndVersion;
        private Label ProductCopyright;
        private Label BuildDate;

#region Методы Windows

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Требуемый метод для поддержки конструктора - не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));
			this.AboutPictureBox = new PictureBox();
			this.OKButton = new Button();
			this.ProductNameAndVersion = new Label();
			this.ProductCopyright = new Label();
			this.BuildDate = new Label();
			this.panel = new Panel();
			this.label3 = new Label();
			this.label2 = new Label();
			this.tordezo_logo = new PictureBox();
			this.tordezo_mail_link = new LinkLabel();
			this.tordezo_web_link = new LinkLabel();
			this.label1 = new Label();
			((ISupportInitialize)(this.AboutPictureBox)).BeginInit();
			this.panel.SuspendLayout();
			((ISupportInitialize)(this.tordezo_logo)).BeginInit();
			this.SuspendLayout();
			// 
			// AboutPictureBox
			// 
			this.AboutPictureBox.AccessibleDescription = null;
			this.AboutPictureBox.AccessibleName = null;
			resources.ApplyResources(this.AboutPictureBox, "AboutPictureBox");
			this.AboutPictureBox.BackgroundImage = null;
			this.AboutPictureBox.Font = null;
			this.AboutPictureBox.Image = Properties.Resources.logo256x256;
			this.AboutPictureBox.ImageLocation = null;
			this.AboutPictureBox.MaximumSize = new System.Drawing.Size(256, 256);
			this.AboutPictureBox.MinimumSize = new System.Drawing.Size(256, 256);
			this.AboutPictureBox.Name = "AboutPictureBox";
			this.AboutPictureBox.TabStop = false;
			// 
			// OKButton
			// 
			this.OKButton.AccessibleDescription = null;
			this.OKButton.AccessibleName = null;
			resources.ApplyResources(this.OKButton, "OKButton");
			this.OKButton.BackgroundImage = null;
			this.OKButton.Font = null;
			this.OKButton.Name = "OKButton";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// ProductNameAndVersion
			// 
			this.ProductNameAndVersion.AccessibleDescription = null;
			this.ProductNameAndVersion.AccessibleName = null;
			resources.ApplyResources(this.ProductNameAndVersion, "ProductNameAndVersion");
			this.ProductNameAndVersion.ForeColor = System.Drawing.Color.DarkBlue;
			this.ProductNameAndVersion.Name = "ProductNameAndVersion";
			// 
			// ProductCopyright
			// 
			this.ProductCopyright.AccessibleDescription = null;
			this.ProductCopyright.AccessibleName = null;
			resources.ApplyResources(this.ProductCopyright, "ProductCopyright");
			this.ProductCopyright.ForeColor = System.Drawing.Color.DarkBlue;
			this.ProductCopyright.Name = "ProductCopyright";
			// 
			// BuildDate
			// 
			this.BuildDate.AccessibleDescription = null;
			this.BuildDate.AccessibleName = null;
			resources.ApplyResources(this.BuildDate, "BuildDate");
			this.BuildDate.Font = null;
			this.BuildDate.Name = "BuildDate";
			// 
			// panel
			// 
			this.panel.AccessibleDescription = null;
			this.panel.AccessibleName = null;
			resources.ApplyResources(this.panel, "panel");
			this.panel.BackColor = System.Drawing.Color.White;
			this.panel.BackgroundImage = null;
			this.panel.BorderStyle = BorderStyle.FixedSingle;
			this.panel.Controls.Add(this.label3);
			this.panel.Controls.Add(this.label2);
			this.panel.Controls.Add(this.tordezo_logo);
			this.panel.Controls.Add(this.tordezo_mail_link);
			this.panel.Controls.Add(this.tordezo_web_link);
			this.panel.Controls.Add(this.label1);
			this.panel.Controls.Add(this.OKButton);
			this.panel.Controls.Add(this.ProductNameAndVersion);
			this.panel.Controls.Add(this.ProductCopyright);
			this.panel.Controls.Add(this.BuildDate);
			this.panel.Controls.Add(this.AboutPictureBox);
			this.panel.Font = null;
			this.panel.Name = "panel";
			// 
			// label3
			// 
			this.label3.AccessibleDescription = null;
			this.label3.AccessibleName = null;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Font = null;
			this.label3.Name = "label3";
			// 
			// label2
			// 
			this.label2.AccessibleDescription = null;
			this.label2.AccessibleName = null;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Font = null;
			this.label2.Name = "label2";
			// 
			// tordezo_logo
			// 
			this.tordezo_logo.AccessibleDescription = null;
			this.tordezo_logo.AccessibleName = null;
			resources.ApplyResources(this.tordezo_logo, "tordezo_logo");
			this.tordezo_logo.BackColor = System.Drawing.Color.Transparent;
			this.tordezo_logo.BackgroundImage = null;
			this.tordezo_logo.Font = null;
			this.tordezo_logo.Image = Properties.Resources.bolid_alpha;
			this.tordezo_logo.ImageLocation = null;
			this.tordezo_logo.Name = "tordezo_logo";
			this.tordezo_logo.TabStop = false;
			// 
			// tordezo_mail_link
			// 
			this.tordezo_mail_link.AccessibleDescription = null;
			this.tordezo_mail_link.AccessibleName = null;
			resources.ApplyResources(this.tordezo_mail_link, "tordezo_mail_link");
			this.tordezo_mail_link.Font = null;
			this.tordezo_mail_link.Name = "tordezo_mail_link";
			this.tordezo_mail_link.TabStop = true;
			this.tordezo_mail_link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.tordezo_mail_link_LinkClicked);
			// 
			// tordezo_web_link
			// 
			this.tordezo_web_link.AccessibleDescription = null;
			this.tordezo_web_link.AccessibleName = null;
			resources.ApplyResources(this.tordezo_web_link, "tordezo_web_link");
			this.tordezo_web_link.Font = null;
			this.tordezo_web_link.Name = "tordezo_web_link";
			this.tordezo_web_link.TabStop = true;
			this.tordezo_web_link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.tordezo_web_link_LinkClicked);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.label1.Name = "label1";
			// 
			// AboutForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.panel);
			this.Font = null;
			this.FormBorderStyle = FormBorderStyle.None;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			((ISupportInitialize)(this.AboutPictureBox)).EndInit();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			((ISupportInitialize)(this.tordezo_logo)).EndInit();
			this.ResumeLayout(false);

		}

#endregion

		private Panel panel;
		private Label label1;
		private LinkLabel tordezo_mail_link;
		private LinkLabel tordezo_web_link;
		private PictureBox tordezo_logo;
		private Label label3;
		private Label label2;
	}
}
