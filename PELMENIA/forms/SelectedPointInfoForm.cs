/*
 * Shows a fixed-border dialog that holds one read-only rich text box. Its size, position and text
 * come from the form's resource file through ComponentResourceManager.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PELMENIA.forms
{
	//-----------------------------------------------------------------
	public class SelectedPointInfoForm : Form
	//-----------------------------------------------------------------
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RichTextBox richTextBox1;
		
	//-----------------------------------------------------------------
		public SelectedPointInfoForm()
	//-----------------------------------------------------------------
		{
			// This builds the text box and applies the resources, so it must run before the form
			// is shown.
			InitializeComponent();
		}
		
	//-----------------------------------------------------------------
		protected override void Dispose(bool disposing)
	//-----------------------------------------------------------------
		{
			// The components container is disposed only on an explicit Dispose, not from the
			// finalizer path.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	//-----------------------------------------------------------------
		private void InitializeComponent()
	//-----------------------------------------------------------------
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectedPointInfoForm));
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			resources.ApplyResources(this.richTextBox1, "richTextBox1");
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			// 
			// SelectedPointInfoForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richTextBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SelectedPointInfoForm";
			this.ResumeLayout(false);

		}
		
	}
}
