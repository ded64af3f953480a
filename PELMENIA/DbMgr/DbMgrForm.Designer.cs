namespace PELMENIA.DbMgr
{
	partial class DbMgrForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbMgrForm));
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.collapseAllbutton = new System.Windows.Forms.Button();
			this.expandAllButton = new System.Windows.Forms.Button();
			this.treeView = new System.Windows.Forms.TreeView();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyTextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lineMenuItem = new System.Windows.Forms.ToolStripSeparator();
			this.addUserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteUserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.userPropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.showAllDevicesСheckBox = new System.Windows.Forms.CheckBox();
			this.devicesListBox = new System.Windows.Forms.ListBox();
			this.deviceInfoLabel = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
			this.splitContainer.Panel1.Controls.Add(this.collapseAllbutton);
			this.splitContainer.Panel1.Controls.Add(this.expandAllButton);
			this.splitContainer.Panel1.Controls.Add(this.treeView);
			// 
			// splitContainer.Panel2
			// 
			resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
			this.splitContainer.Panel2.Controls.Add(this.label1);
			this.splitContainer.Panel2.Controls.Add(this.showAllDevicesСheckBox);
			this.splitContainer.Panel2.Controls.Add(this.devicesListBox);
			this.splitContainer.Panel2.Controls.Add(this.deviceInfoLabel);
			this.splitContainer.TabStop = false;
			this.splitContainer.Resize += new System.EventHandler(this.splitContainer_Resize);
			// 
			// collapseAllbutton
			// 
			resources.ApplyResources(this.collapseAllbutton, "collapseAllbutton");
			this.collapseAllbutton.Name = "collapseAllbutton";
			this.collapseAllbutton.UseVisualStyleBackColor = true;
			this.collapseAllbutton.Click += new System.EventHandler(this.collapseAllbutton_Click);
			// 
			// expandAllButton
			// 
			resources.ApplyResources(this.expandAllButton, "expandAllButton");
			this.expandAllButton.Name = "expandAllButton";
			this.expandAllButton.UseVisualStyleBackColor = true;
			this.expandAllButton.Click += new System.EventHandler(this.expandAllButton_Click);
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.AllowDrop = true;
			this.treeView.ContextMenuStrip = this.contextMenuStrip;
			this.treeView.Name = "treeView";
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
			this.treeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_DragEnter);
			this.treeView.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.commonQueryContinueDrag);
			this.treeView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseClick);
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			// 
			// contextMenuStrip
			// 
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.copyTextMenuItem,
			this.lineMenuItem,
			this.addUserMenuItem,
			this.deleteUserMenuItem,
			this.userPropertiesMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			// 
			// copyTextMenuItem
			// 
			resources.ApplyResources(this.copyTextMenuItem, "copyTextMenuItem");
			this.copyTextMenuItem.Name = "copyTextMenuItem";
			this.copyTextMenuItem.Click += new System.EventHandler(this.copyTextMenuItem_Click);
			// 
			// lineMenuItem
			// 
			resources.ApplyResources(this.lineMenuItem, "lineMenuItem");
			this.lineMenuItem.Name = "lineMenuItem";
			// 
			// addUserMenuItem
			// 
			resources.ApplyResources(this.addUserMenuItem, "addUserMenuItem");
			this.addUserMenuItem.Name = "addUserMenuItem";
			this.addUserMenuItem.Click += new System.EventHandler(this.addUserMenuItem_Click);
			// 
			// deleteUserMenuItem
			// 
			resources.ApplyResources(this.deleteUserMenuItem, "deleteUserMenuItem");
			this.deleteUserMenuItem.Name = "deleteUserMenuItem";
			this.deleteUserMenuItem.Click += new System.EventHandler(this.deleteUserMenuItem_Click);
			// 
			// userPropertiesMenuItem
			// 
			resources.ApplyResources(this.userPropertiesMenuItem, "userPropertiesMenuItem");
			this.userPropertiesMenuItem.Name = "userPropertiesMenuItem";
			this.userPropertiesMenuItem.Click += new System.EventHandler(this.userPropertiesMenuItem_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// showAllDevicesСheckBox
			// 
			resources.ApplyResources(this.showAllDevicesСheckBox, "showAllDevicesСheckBox");
			this.showAllDevicesСheckBox.Name = "showAllDevicesСheckBox";
			this.showAllDevicesСheckBox.UseVisualStyleBackColor = true;
			this.showAllDevicesСheckBox.CheckedChanged += new System.EventHandler(this.showAllDevicesСheckBox_CheckedChanged);
			// 
			// devicesListBox
			// 
			resources.ApplyResources(this.devicesListBox, "devicesListBox");
			this.devicesListBox.AllowDrop = true;
			this.devicesListBox.FormattingEnabled = true;
			this.devicesListBox.Name = "devicesListBox";
			this.devicesListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.devicesListBox_DragDrop);
			this.devicesListBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.devicesListBox_DragEnter);
			this.devicesListBox.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.commonQueryContinueDrag);
			this.devicesListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.devicesListBox_MouseDown);
			// 
			// deviceInfoLabel
			// 
			resources.ApplyResources(this.deviceInfoLabel, "deviceInfoLabel");
			this.deviceInfoLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.deviceInfoLabel.Name = "deviceInfoLabel";
			// 
			// closeButton
			// 
			resources.ApplyResources(this.closeButton, "closeButton");
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Name = "closeButton";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// DbMgrForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.closeButton;
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.splitContainer);
			this.Name = "DbMgrForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DbMgrForm_FormClosed);
			this.Shown += new System.EventHandler(this.DbMgrForm_Shown);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			this.splitContainer.ResumeLayout(false);
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem addUserMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteUserMenuItem;
		private System.Windows.Forms.ToolStripMenuItem userPropertiesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem copyTextMenuItem;
		private System.Windows.Forms.ToolStripSeparator lineMenuItem;
		private System.Windows.Forms.ListBox devicesListBox;
		private System.Windows.Forms.Label deviceInfoLabel;
		private System.Windows.Forms.SplitContainer splitContainer;
		private System.Windows.Forms.Button collapseAllbutton;
		private System.Windows.Forms.Button expandAllButton;
		private System.Windows.Forms.CheckBox showAllDevicesСheckBox;
		private System.Windows.Forms.Label label1;
	}
}
