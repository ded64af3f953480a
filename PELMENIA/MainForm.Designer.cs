namespace PELMENIA
{
    public partial class MainForm
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.VSplitContainer = new System.Windows.Forms.SplitContainer();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.PELMENIA02TabPage = new System.Windows.Forms.TabPage();
            this.ur02Tree = new System.Windows.Forms.TreeView();
            this.UR02ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.UR02ShowTrackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UR02ShowTrackReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UR02DeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.UR02PropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ur02DisplayDuringRoute = new System.Windows.Forms.GroupBox();
            this.ur02ShowDisplayDuringRoute = new System.Windows.Forms.PictureBox();
            this.UR02NavButtonsPanel = new System.Windows.Forms.Panel();
            this.TS4 = new System.Windows.Forms.ToolStrip();
            this.PELMENIA02LastDayToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.PELMENIA02NextDayToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PELMENIA02NextHourToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PELMENIA02PrevHourToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PELMENIA02PrevDayToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PELMENIA02TrackEndTime = new System.Windows.Forms.DateTimePicker();
            this.PELMENIA02TrackBeginTime = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.PELMENIA03TabPage = new System.Windows.Forms.TabPage();
            this.ur03Tree = new System.Windows.Forms.TreeView();
            this.ur03DisplayDuringRoute = new System.Windows.Forms.GroupBox();
            this.UR03NavButtonsPanel = new System.Windows.Forms.Panel();
            this.TS1 = new System.Windows.Forms.ToolStrip();
            this.PELMENIA03LastDayToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.PELMENIA03NextDayToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PELMENIA03NextHourToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PELMENIA03PrevHourToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PELMENIA03PrevDayToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.label2 = new System.Windows.Forms.Label();
            this.ur03ShowDisplayDuringRoute = new System.Windows.Forms.PictureBox();
            this.PELMENIA03TrackEndTime = new System.Windows.Forms.DateTimePicker();
            this.PELMENIA03TrackBeginTime = new System.Windows.Forms.DateTimePicker();
            this.UR03ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.UR03ShowTrackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UR03ShowTrackReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UR03DeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.UR03TrackingModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.UR03PropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.editedZonePanel = new System.Windows.Forms.TableLayoutPanel();
            this.Row0Panel = new System.Windows.Forms.TableLayoutPanel();
            this.clearEditedZoneButton = new System.Windows.Forms.Button();
            this.endZoneEditButton = new System.Windows.Forms.Button();
            this.Row1Panel = new System.Windows.Forms.TableLayoutPanel();
            this.DeletePointZoneEditButton = new System.Windows.Forms.Button();
            this.AddNewPointZoneEditButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.zoneListView = new System.Windows.Forms.ListView();
            this.zoneListContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.EditZoneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddZoneListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteZoneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HSplitContainer = new System.Windows.Forms.SplitContainer();
            this.UR03TrackingPanel = new System.Windows.Forms.Panel();
            this.UR03TrackingMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.UR03StopTrakingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UR03TrackingOverDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.UR03RefreshingValueParam = new System.Windows.Forms.ToolStripMenuItem();
            this.UR03ShowingInfoNearDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.UR03TrackingPanelTitle = new System.Windows.Forms.Label();
            this.MapPictureBox = new System.Windows.Forms.PictureBox();
            this.SelectedPointListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.MainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.MainStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.CoordStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.WorkProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.trackPointsInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.FileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SearchNewUR02DevicesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SearchLostUR02DevicesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SearchElementsSeparatorMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.ImportAndExport = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowCSVTrackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportTrackToCSVMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ImportZonesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportZonesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.LoadMapFromInternet = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewDeviceAndZone = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewDevicesUR02 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolbarCommonMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ConfigurateTrackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewParametersTrack = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewStatusBar = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewReset = new System.Windows.Forms.ToolStripMenuItem();
            this.ServiceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearRulerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CoordFmtMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DegMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DegMinMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DegMinSecMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.SaveCurrentMapToFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReloadMapToCacheMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.GenerateReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editFuelCalTableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.OptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CheckUpdatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.SelectedPointInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StatusImageList = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.ToolbarCommon = new System.Windows.Forms.ToolStrip();
            this.trackPlayerDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.startCurPosPlayTrackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startPlayTrackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopPlayTrackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.backDirectionPlayTrackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trackPlayerSpeedComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.PrevPointToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.NextPointToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.OptionsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ClearRulerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelTrackWidth = new System.Windows.Forms.ToolStripLabel();
            this.ConfigurationTrackWidth = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabelTrackColor = new System.Windows.Forms.ToolStripLabel();
            this.ConfigurationTrackColor = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorConfigurationTrack = new System.Windows.Forms.ToolStripSeparator();
            this.SelectedPointInfo = new System.Windows.Forms.ToolStripTextBox();
            this.ur02Multilist = new Multilist();
            this.ur03Multilist = new Multilist();
            this.ur03tracking_multilist = new Multilist();
            this.VSplitContainer.Panel1.SuspendLayout();
            this.VSplitContainer.Panel2.SuspendLayout();
            this.VSplitContainer.SuspendLayout();
            this.MainTabControl.SuspendLayout();
            this.PELMENIA02TabPage.SuspendLayout();
            this.UR02ContextMenu.SuspendLayout();
            this.ur02DisplayDuringRoute.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ur02ShowDisplayDuringRoute)).BeginInit();
            this.UR02NavButtonsPanel.SuspendLayout();
            this.TS4.SuspendLayout();
            this.PELMENIA03TabPage.SuspendLayout();
            this.ur03DisplayDuringRoute.SuspendLayout();
            this.UR03NavButtonsPanel.SuspendLayout();
            this.TS1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ur03ShowDisplayDuringRoute)).BeginInit();
            this.UR03ContextMenu.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.editedZonePanel.SuspendLayout();
            this.Row0Panel.SuspendLayout();
            this.Row1Panel.SuspendLayout();
            this.zoneListContextMenu.SuspendLayout();
            this.HSplitContainer.Panel1.SuspendLayout();
            this.HSplitContainer.Panel2.SuspendLayout();
            this.HSplitContainer.SuspendLayout();
            this.UR03TrackingPanel.SuspendLayout();
            this.UR03TrackingMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MapPictureBox)).BeginInit();
            this.MainStatusStrip.SuspendLayout();
            this.MainMenu.SuspendLayout();
            this.ToolbarCommon.SuspendLayout();
            this.SuspendLayout();
            // 
            // VSplitContainer
            // 
            this.VSplitContainer.AccessibleDescription = null;
            this.VSplitContainer.AccessibleName = null;
            resources.ApplyResources(this.VSplitContainer, "VSplitContainer");
            this.VSplitContainer.BackgroundImage = null;
            this.VSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.VSplitContainer.Font = null;
            this.VSplitContainer.Name = "VSplitContainer";
            // 
            // VSplitContainer.Panel1
            // 
            this.VSplitContainer.Panel1.AccessibleDescription = null;
            this.VSplitContainer.Panel1.AccessibleName = null;
            resources.ApplyResources(this.VSplitContainer.Panel1, "VSplitContainer.Panel1");
            this.VSplitContainer.Panel1.BackgroundImage = null;
            this.VSplitContainer.Panel1.Controls.Add(this.MainTabControl);
            this.VSplitContainer.Panel1.Font = null;
            // 
            // VSplitContainer.Panel2
            // 
            this.VSplitContainer.Panel2.AccessibleDescription = null;
            this.VSplitContainer.Panel2.AccessibleName = null;
            resources.ApplyResources(this.VSplitContainer.Panel2, "VSplitContainer.Panel2");
            this.VSplitContainer.Panel2.BackgroundImage = null;
            this.VSplitContainer.Panel2.Controls.Add(this.HSplitContainer);
            this.VSplitContainer.Panel2.Font = null;
            this.VSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitContainer_SplitterMoved);
            // 
            // MainTabControl
            // 
            this.MainTabControl.AccessibleDescription = null;
            this.MainTabControl.AccessibleName = null;
            resources.ApplyResources(this.MainTabControl, "MainTabControl");
            this.MainTabControl.BackgroundImage = null;
            this.MainTabControl.Controls.Add(this.PELMENIA02TabPage);
            this.MainTabControl.Controls.Add(this.PELMENIA03TabPage);
            this.MainTabControl.Controls.Add(this.tabPage1);
            this.MainTabControl.Font = null;
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.SelectedIndexChanged += new System.EventHandler(this.MainTabControl_SelectedIndexChanged);
            // 
            // PELMENIA02TabPage
            // 
            this.PELMENIA02TabPage.AccessibleDescription = null;
            this.PELMENIA02TabPage.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02TabPage, "PELMENIA02TabPage");
            this.PELMENIA02TabPage.BackgroundImage = null;
            this.PELMENIA02TabPage.Controls.Add(this.ur02Tree);
            this.PELMENIA02TabPage.Controls.Add(this.ur02Multilist);
            this.PELMENIA02TabPage.Controls.Add(this.ur02DisplayDuringRoute);
            this.PELMENIA02TabPage.Font = null;
            this.PELMENIA02TabPage.Name = "PELMENIA02TabPage";
            this.PELMENIA02TabPage.UseVisualStyleBackColor = true;
            // 
            // ur02Tree
            // 
            this.ur02Tree.AccessibleDescription = null;
            this.ur02Tree.AccessibleName = null;
            resources.ApplyResources(this.ur02Tree, "ur02Tree");
            this.ur02Tree.BackgroundImage = null;
            this.ur02Tree.Font = null;
            this.ur02Tree.Name = "ur02Tree";
            // 
            // UR02ContextMenu
            // 
            this.UR02ContextMenu.AccessibleDescription = null;
            this.UR02ContextMenu.AccessibleName = null;
            resources.ApplyResources(this.UR02ContextMenu, "UR02ContextMenu");
            this.UR02ContextMenu.BackgroundImage = null;
            this.UR02ContextMenu.Font = null;
            this.UR02ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UR02ShowTrackMenuItem,
            this.UR02ShowTrackReportMenuItem,
            this.UR02DeleteMenuItem,
            this.toolStripMenuItem5,
            this.UR02PropertiesMenuItem});
            this.UR02ContextMenu.Name = "UR02ContextMenuStrip";
            this.UR02ContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.UR02ContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.UR02ContextMenu_Opening);
            // 
            // UR02ShowTrackMenuItem
            // 
            this.UR02ShowTrackMenuItem.AccessibleDescription = null;
            this.UR02ShowTrackMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR02ShowTrackMenuItem, "UR02ShowTrackMenuItem");
            this.UR02ShowTrackMenuItem.BackgroundImage = null;
            this.UR02ShowTrackMenuItem.Name = "UR02ShowTrackMenuItem";
            this.UR02ShowTrackMenuItem.ShortcutKeyDisplayString = null;
            this.UR02ShowTrackMenuItem.Click += new System.EventHandler(this.UR02ShowTrackMenuItem_Click);
            // 
            // UR02ShowTrackReportMenuItem
            // 
            this.UR02ShowTrackReportMenuItem.AccessibleDescription = null;
            this.UR02ShowTrackReportMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR02ShowTrackReportMenuItem, "UR02ShowTrackReportMenuItem");
            this.UR02ShowTrackReportMenuItem.BackgroundImage = null;
            this.UR02ShowTrackReportMenuItem.Name = "UR02ShowTrackReportMenuItem";
            this.UR02ShowTrackReportMenuItem.ShortcutKeyDisplayString = null;
            this.UR02ShowTrackReportMenuItem.Click += new System.EventHandler(this.UR02ShowTrackReportMenuItem_Click);
            // 
            // UR02DeleteMenuItem
            // 
            this.UR02DeleteMenuItem.AccessibleDescription = null;
            this.UR02DeleteMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR02DeleteMenuItem, "UR02DeleteMenuItem");
            this.UR02DeleteMenuItem.BackgroundImage = null;
            this.UR02DeleteMenuItem.Name = "UR02DeleteMenuItem";
            this.UR02DeleteMenuItem.ShortcutKeyDisplayString = null;
            this.UR02DeleteMenuItem.Click += new System.EventHandler(this.UR02DeleteMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.AccessibleDescription = null;
            this.toolStripMenuItem5.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            // 
            // UR02PropertiesMenuItem
            // 
            this.UR02PropertiesMenuItem.AccessibleDescription = null;
            this.UR02PropertiesMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR02PropertiesMenuItem, "UR02PropertiesMenuItem");
            this.UR02PropertiesMenuItem.BackgroundImage = null;
            this.UR02PropertiesMenuItem.Name = "UR02PropertiesMenuItem";
            this.UR02PropertiesMenuItem.ShortcutKeyDisplayString = null;
            this.UR02PropertiesMenuItem.Click += new System.EventHandler(this.UR02PropertiesMenuItem_Click);
            // 
            // ur02DisplayDuringRoute
            // 
            this.ur02DisplayDuringRoute.AccessibleDescription = null;
            this.ur02DisplayDuringRoute.AccessibleName = null;
            resources.ApplyResources(this.ur02DisplayDuringRoute, "ur02DisplayDuringRoute");
            this.ur02DisplayDuringRoute.BackgroundImage = null;
            this.ur02DisplayDuringRoute.Controls.Add(this.ur02ShowDisplayDuringRoute);
            this.ur02DisplayDuringRoute.Controls.Add(this.UR02NavButtonsPanel);
            this.ur02DisplayDuringRoute.Controls.Add(this.PELMENIA02TrackEndTime);
            this.ur02DisplayDuringRoute.Controls.Add(this.PELMENIA02TrackBeginTime);
            this.ur02DisplayDuringRoute.Controls.Add(this.label1);
            this.ur02DisplayDuringRoute.Font = null;
            this.ur02DisplayDuringRoute.Name = "ur02DisplayDuringRoute";
            this.ur02DisplayDuringRoute.TabStop = false;
            // 
            // ur02ShowDisplayDuringRoute
            // 
            this.ur02ShowDisplayDuringRoute.AccessibleDescription = null;
            this.ur02ShowDisplayDuringRoute.AccessibleName = null;
            resources.ApplyResources(this.ur02ShowDisplayDuringRoute, "ur02ShowDisplayDuringRoute");
            this.ur02ShowDisplayDuringRoute.BackColor = System.Drawing.Color.Transparent;
            this.ur02ShowDisplayDuringRoute.BackgroundImage = null;
            this.ur02ShowDisplayDuringRoute.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ur02ShowDisplayDuringRoute.Font = null;
            this.ur02ShowDisplayDuringRoute.Image = global::PELMENIA.Properties.Resources.arrow_up16x16;
            this.ur02ShowDisplayDuringRoute.ImageLocation = null;
            this.ur02ShowDisplayDuringRoute.InitialImage = global::PELMENIA.Properties.Resources.arrow_up16x16;
            this.ur02ShowDisplayDuringRoute.Name = "ur02ShowDisplayDuringRoute";
            this.ur02ShowDisplayDuringRoute.TabStop = false;
            this.ur02ShowDisplayDuringRoute.Click += new System.EventHandler(this.ur02ShowDisplayDuringRoute_Click);
            // 
            // UR02NavButtonsPanel
            // 
            this.UR02NavButtonsPanel.AccessibleDescription = null;
            this.UR02NavButtonsPanel.AccessibleName = null;
            resources.ApplyResources(this.UR02NavButtonsPanel, "UR02NavButtonsPanel");
            this.UR02NavButtonsPanel.BackgroundImage = null;
            this.UR02NavButtonsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UR02NavButtonsPanel.Controls.Add(this.TS4);
            this.UR02NavButtonsPanel.Font = null;
            this.UR02NavButtonsPanel.Name = "UR02NavButtonsPanel";
            // 
            // TS4
            // 
            this.TS4.AccessibleDescription = null;
            this.TS4.AccessibleName = null;
            resources.ApplyResources(this.TS4, "TS4");
            this.TS4.BackColor = System.Drawing.SystemColors.Control;
            this.TS4.BackgroundImage = null;
            this.TS4.CanOverflow = false;
            this.TS4.Font = null;
            this.TS4.GripMargin = new System.Windows.Forms.Padding(0);
            this.TS4.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.TS4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PELMENIA02LastDayToolStripButton,
            this.toolStripSeparator7,
            this.PELMENIA02NextDayToolStripButton,
            this.PELMENIA02NextHourToolStripButton,
            this.PELMENIA02PrevHourToolStripButton,
            this.PELMENIA02PrevDayToolStripButton});
            this.TS4.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.TS4.Name = "TS4";
            this.TS4.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // PELMENIA02LastDayToolStripButton
            // 
            this.PELMENIA02LastDayToolStripButton.AccessibleDescription = null;
            this.PELMENIA02LastDayToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02LastDayToolStripButton, "PELMENIA02LastDayToolStripButton");
            this.PELMENIA02LastDayToolStripButton.BackgroundImage = null;
            this.PELMENIA02LastDayToolStripButton.Name = "PELMENIA02LastDayToolStripButton";
            this.PELMENIA02LastDayToolStripButton.Click += new System.EventHandler(this.PELMENIA02LastDayToolStripButton_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.AccessibleDescription = null;
            this.toolStripSeparator7.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            this.toolStripSeparator7.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // PELMENIA02NextDayToolStripButton
            // 
            this.PELMENIA02NextDayToolStripButton.AccessibleDescription = null;
            this.PELMENIA02NextDayToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02NextDayToolStripButton, "PELMENIA02NextDayToolStripButton");
            this.PELMENIA02NextDayToolStripButton.BackgroundImage = null;
            this.PELMENIA02NextDayToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA02NextDayToolStripButton.Name = "PELMENIA02NextDayToolStripButton";
            this.PELMENIA02NextDayToolStripButton.Click += new System.EventHandler(this.PELMENIA02NextDayToolStripButton_Click);
            // 
            // PELMENIA02NextHourToolStripButton
            // 
            this.PELMENIA02NextHourToolStripButton.AccessibleDescription = null;
            this.PELMENIA02NextHourToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02NextHourToolStripButton, "PELMENIA02NextHourToolStripButton");
            this.PELMENIA02NextHourToolStripButton.BackgroundImage = null;
            this.PELMENIA02NextHourToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA02NextHourToolStripButton.Name = "PELMENIA02NextHourToolStripButton";
            this.PELMENIA02NextHourToolStripButton.Click += new System.EventHandler(this.PELMENIA02NextHourToolStripButton_Click);
            // 
            // PELMENIA02PrevHourToolStripButton
            // 
            this.PELMENIA02PrevHourToolStripButton.AccessibleDescription = null;
            this.PELMENIA02PrevHourToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02PrevHourToolStripButton, "PELMENIA02PrevHourToolStripButton");
            this.PELMENIA02PrevHourToolStripButton.BackgroundImage = null;
            this.PELMENIA02PrevHourToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA02PrevHourToolStripButton.Name = "PELMENIA02PrevHourToolStripButton";
            this.PELMENIA02PrevHourToolStripButton.Click += new System.EventHandler(this.PELMENIA02PrevHourToolStripButton_Click);
            // 
            // PELMENIA02PrevDayToolStripButton
            // 
            this.PELMENIA02PrevDayToolStripButton.AccessibleDescription = null;
            this.PELMENIA02PrevDayToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02PrevDayToolStripButton, "PELMENIA02PrevDayToolStripButton");
            this.PELMENIA02PrevDayToolStripButton.BackgroundImage = null;
            this.PELMENIA02PrevDayToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA02PrevDayToolStripButton.Name = "PELMENIA02PrevDayToolStripButton";
            this.PELMENIA02PrevDayToolStripButton.Click += new System.EventHandler(this.PELMENIA02PrevDayToolStripButton_Click);
            // 
            // PELMENIA02TrackEndTime
            // 
            this.PELMENIA02TrackEndTime.AccessibleDescription = null;
            this.PELMENIA02TrackEndTime.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02TrackEndTime, "PELMENIA02TrackEndTime");
            this.PELMENIA02TrackEndTime.BackgroundImage = null;
            this.PELMENIA02TrackEndTime.CalendarFont = null;
            this.PELMENIA02TrackEndTime.Font = null;
            this.PELMENIA02TrackEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.PELMENIA02TrackEndTime.Name = "PELMENIA02TrackEndTime";
            this.PELMENIA02TrackEndTime.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.PELMENIA02TrackEndTime.ValueChanged += new System.EventHandler(this.PELMENIATime_EndValueChanged);
            this.PELMENIA02TrackEndTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PELMENIATrackTime_KeyPress);
            // 
            // PELMENIA02TrackBeginTime
            // 
            this.PELMENIA02TrackBeginTime.AccessibleDescription = null;
            this.PELMENIA02TrackBeginTime.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA02TrackBeginTime, "PELMENIA02TrackBeginTime");
            this.PELMENIA02TrackBeginTime.BackgroundImage = null;
            this.PELMENIA02TrackBeginTime.CalendarFont = null;
            this.PELMENIA02TrackBeginTime.Font = null;
            this.PELMENIA02TrackBeginTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.PELMENIA02TrackBeginTime.Name = "PELMENIA02TrackBeginTime";
            this.PELMENIA02TrackBeginTime.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.PELMENIA02TrackBeginTime.ValueChanged += new System.EventHandler(this.PELMENIATime_BeginValueChanged);
            this.PELMENIA02TrackBeginTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PELMENIATrackTime_KeyPress);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // PELMENIA03TabPage
            // 
            this.PELMENIA03TabPage.AccessibleDescription = null;
            this.PELMENIA03TabPage.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03TabPage, "PELMENIA03TabPage");
            this.PELMENIA03TabPage.BackgroundImage = null;
            this.PELMENIA03TabPage.Controls.Add(this.ur03Tree);
            this.PELMENIA03TabPage.Controls.Add(this.ur03DisplayDuringRoute);
            this.PELMENIA03TabPage.Controls.Add(this.ur03Multilist);
            this.PELMENIA03TabPage.Font = null;
            this.PELMENIA03TabPage.Name = "PELMENIA03TabPage";
            this.PELMENIA03TabPage.UseVisualStyleBackColor = true;
            // 
            // ur03Tree
            // 
            this.ur03Tree.AccessibleDescription = null;
            this.ur03Tree.AccessibleName = null;
            resources.ApplyResources(this.ur03Tree, "ur03Tree");
            this.ur03Tree.BackgroundImage = null;
            this.ur03Tree.Font = null;
            this.ur03Tree.FullRowSelect = true;
            this.ur03Tree.HotTracking = true;
            this.ur03Tree.Name = "ur03Tree";
            this.ur03Tree.ShowLines = false;
            this.ur03Tree.ShowNodeToolTips = true;
            // 
            // ur03DisplayDuringRoute
            // 
            this.ur03DisplayDuringRoute.AccessibleDescription = null;
            this.ur03DisplayDuringRoute.AccessibleName = null;
            resources.ApplyResources(this.ur03DisplayDuringRoute, "ur03DisplayDuringRoute");
            this.ur03DisplayDuringRoute.BackgroundImage = null;
            this.ur03DisplayDuringRoute.Controls.Add(this.UR03NavButtonsPanel);
            this.ur03DisplayDuringRoute.Controls.Add(this.label2);
            this.ur03DisplayDuringRoute.Controls.Add(this.ur03ShowDisplayDuringRoute);
            this.ur03DisplayDuringRoute.Controls.Add(this.PELMENIA03TrackEndTime);
            this.ur03DisplayDuringRoute.Controls.Add(this.PELMENIA03TrackBeginTime);
            this.ur03DisplayDuringRoute.Font = null;
            this.ur03DisplayDuringRoute.Name = "ur03DisplayDuringRoute";
            this.ur03DisplayDuringRoute.TabStop = false;
            // 
            // UR03NavButtonsPanel
            // 
            this.UR03NavButtonsPanel.AccessibleDescription = null;
            this.UR03NavButtonsPanel.AccessibleName = null;
            resources.ApplyResources(this.UR03NavButtonsPanel, "UR03NavButtonsPanel");
            this.UR03NavButtonsPanel.BackgroundImage = null;
            this.UR03NavButtonsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UR03NavButtonsPanel.Controls.Add(this.TS1);
            this.UR03NavButtonsPanel.Font = null;
            this.UR03NavButtonsPanel.Name = "UR03NavButtonsPanel";
            // 
            // TS1
            // 
            this.TS1.AccessibleDescription = null;
            this.TS1.AccessibleName = null;
            resources.ApplyResources(this.TS1, "TS1");
            this.TS1.BackColor = System.Drawing.SystemColors.Control;
            this.TS1.BackgroundImage = null;
            this.TS1.CanOverflow = false;
            this.TS1.Font = null;
            this.TS1.GripMargin = new System.Windows.Forms.Padding(0);
            this.TS1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.TS1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PELMENIA03LastDayToolStripButton,
            this.toolStripSeparator8,
            this.PELMENIA03NextDayToolStripButton,
            this.PELMENIA03NextHourToolStripButton,
            this.PELMENIA03PrevHourToolStripButton,
            this.PELMENIA03PrevDayToolStripButton});
            this.TS1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.TS1.Name = "TS1";
            this.TS1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // PELMENIA03LastDayToolStripButton
            // 
            this.PELMENIA03LastDayToolStripButton.AccessibleDescription = null;
            this.PELMENIA03LastDayToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03LastDayToolStripButton, "PELMENIA03LastDayToolStripButton");
            this.PELMENIA03LastDayToolStripButton.BackgroundImage = null;
            this.PELMENIA03LastDayToolStripButton.Name = "PELMENIA03LastDayToolStripButton";
            this.PELMENIA03LastDayToolStripButton.Click += new System.EventHandler(this.PELMENIA03LastDayToolStripButton_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.AccessibleDescription = null;
            this.toolStripSeparator8.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            this.toolStripSeparator8.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            // 
            // PELMENIA03NextDayToolStripButton
            // 
            this.PELMENIA03NextDayToolStripButton.AccessibleDescription = null;
            this.PELMENIA03NextDayToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03NextDayToolStripButton, "PELMENIA03NextDayToolStripButton");
            this.PELMENIA03NextDayToolStripButton.BackgroundImage = null;
            this.PELMENIA03NextDayToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA03NextDayToolStripButton.Name = "PELMENIA03NextDayToolStripButton";
            this.PELMENIA03NextDayToolStripButton.Click += new System.EventHandler(this.PELMENIA03NextDayToolStripButton_Click);
            // 
            // PELMENIA03NextHourToolStripButton
            // 
            this.PELMENIA03NextHourToolStripButton.AccessibleDescription = null;
            this.PELMENIA03NextHourToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03NextHourToolStripButton, "PELMENIA03NextHourToolStripButton");
            this.PELMENIA03NextHourToolStripButton.BackgroundImage = null;
            this.PELMENIA03NextHourToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA03NextHourToolStripButton.Name = "PELMENIA03NextHourToolStripButton";
            this.PELMENIA03NextHourToolStripButton.Click += new System.EventHandler(this.PELMENIA03NextHourToolStripButton_Click);
            // 
            // PELMENIA03PrevHourToolStripButton
            // 
            this.PELMENIA03PrevHourToolStripButton.AccessibleDescription = null;
            this.PELMENIA03PrevHourToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03PrevHourToolStripButton, "PELMENIA03PrevHourToolStripButton");
            this.PELMENIA03PrevHourToolStripButton.BackgroundImage = null;
            this.PELMENIA03PrevHourToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA03PrevHourToolStripButton.Name = "PELMENIA03PrevHourToolStripButton";
            this.PELMENIA03PrevHourToolStripButton.Click += new System.EventHandler(this.PELMENIA03PrevHourToolStripButton_Click);
            // 
            // PELMENIA03PrevDayToolStripButton
            // 
            this.PELMENIA03PrevDayToolStripButton.AccessibleDescription = null;
            this.PELMENIA03PrevDayToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03PrevDayToolStripButton, "PELMENIA03PrevDayToolStripButton");
            this.PELMENIA03PrevDayToolStripButton.BackgroundImage = null;
            this.PELMENIA03PrevDayToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PELMENIA03PrevDayToolStripButton.Name = "PELMENIA03PrevDayToolStripButton";
            this.PELMENIA03PrevDayToolStripButton.Click += new System.EventHandler(this.PELMENIA03PrevDayToolStripButton_Click);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ur03ShowDisplayDuringRoute
            // 
            this.ur03ShowDisplayDuringRoute.AccessibleDescription = null;
            this.ur03ShowDisplayDuringRoute.AccessibleName = null;
            resources.ApplyResources(this.ur03ShowDisplayDuringRoute, "ur03ShowDisplayDuringRoute");
            this.ur03ShowDisplayDuringRoute.BackgroundImage = null;
            this.ur03ShowDisplayDuringRoute.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ur03ShowDisplayDuringRoute.ErrorImage = global::PELMENIA.Properties.Resources.arrow_up16x16;
            this.ur03ShowDisplayDuringRoute.Font = null;
            this.ur03ShowDisplayDuringRoute.ImageLocation = null;
            this.ur03ShowDisplayDuringRoute.InitialImage = global::PELMENIA.Properties.Resources.arrow_up16x16;
            this.ur03ShowDisplayDuringRoute.Name = "ur03ShowDisplayDuringRoute";
            this.ur03ShowDisplayDuringRoute.TabStop = false;
            this.ur03ShowDisplayDuringRoute.Click += new System.EventHandler(this.ur03ShowDisplayDuringRoute_Click);
            // 
            // PELMENIA03TrackEndTime
            // 
            this.PELMENIA03TrackEndTime.AccessibleDescription = null;
            this.PELMENIA03TrackEndTime.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03TrackEndTime, "PELMENIA03TrackEndTime");
            this.PELMENIA03TrackEndTime.BackgroundImage = null;
            this.PELMENIA03TrackEndTime.CalendarFont = null;
            this.PELMENIA03TrackEndTime.Font = null;
            this.PELMENIA03TrackEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.PELMENIA03TrackEndTime.Name = "PELMENIA03TrackEndTime";
            this.PELMENIA03TrackEndTime.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.PELMENIA03TrackEndTime.ValueChanged += new System.EventHandler(this.PELMENIATime_EndValueChanged);
            this.PELMENIA03TrackEndTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PELMENIATrackTime_KeyPress);
            // 
            // PELMENIA03TrackBeginTime
            // 
            this.PELMENIA03TrackBeginTime.AccessibleDescription = null;
            this.PELMENIA03TrackBeginTime.AccessibleName = null;
            resources.ApplyResources(this.PELMENIA03TrackBeginTime, "PELMENIA03TrackBeginTime");
            this.PELMENIA03TrackBeginTime.BackgroundImage = null;
            this.PELMENIA03TrackBeginTime.CalendarFont = null;
            this.PELMENIA03TrackBeginTime.Font = null;
            this.PELMENIA03TrackBeginTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.PELMENIA03TrackBeginTime.Name = "PELMENIA03TrackBeginTime";
            this.PELMENIA03TrackBeginTime.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.PELMENIA03TrackBeginTime.ValueChanged += new System.EventHandler(this.PELMENIATime_BeginValueChanged);
            this.PELMENIA03TrackBeginTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PELMENIATrackTime_KeyPress);
            // 
            // UR03ContextMenu
            // 
            this.UR03ContextMenu.AccessibleDescription = null;
            this.UR03ContextMenu.AccessibleName = null;
            resources.ApplyResources(this.UR03ContextMenu, "UR03ContextMenu");
            this.UR03ContextMenu.BackgroundImage = null;
            this.UR03ContextMenu.Font = null;
            this.UR03ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UR03ShowTrackMenuItem,
            this.UR03ShowTrackReportMenuItem,
            this.UR03DeleteMenuItem,
            this.toolStripMenuItem3,
            this.UR03TrackingModeMenuItem,
            this.toolStripSeparator3,
            this.UR03PropertiesMenuItem});
            this.UR03ContextMenu.Name = "UR02ContextMenuStrip";
            this.UR03ContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.UR03ContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.UR03ContextMenu_Opening);
            // 
            // UR03ShowTrackMenuItem
            // 
            this.UR03ShowTrackMenuItem.AccessibleDescription = null;
            this.UR03ShowTrackMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR03ShowTrackMenuItem, "UR03ShowTrackMenuItem");
            this.UR03ShowTrackMenuItem.BackgroundImage = null;
            this.UR03ShowTrackMenuItem.Name = "UR03ShowTrackMenuItem";
            this.UR03ShowTrackMenuItem.ShortcutKeyDisplayString = null;
            this.UR03ShowTrackMenuItem.Click += new System.EventHandler(this.UR03ShowTrackMenuItem_Click);
            // 
            // UR03ShowTrackReportMenuItem
            // 
            this.UR03ShowTrackReportMenuItem.AccessibleDescription = null;
            this.UR03ShowTrackReportMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR03ShowTrackReportMenuItem, "UR03ShowTrackReportMenuItem");
            this.UR03ShowTrackReportMenuItem.BackgroundImage = null;
            this.UR03ShowTrackReportMenuItem.Name = "UR03ShowTrackReportMenuItem";
            this.UR03ShowTrackReportMenuItem.ShortcutKeyDisplayString = null;
            this.UR03ShowTrackReportMenuItem.Click += new System.EventHandler(this.UR03ShowTrackReportMenuItem_Click);
            // 
            // UR03DeleteMenuItem
            // 
            this.UR03DeleteMenuItem.AccessibleDescription = null;
            this.UR03DeleteMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR03DeleteMenuItem, "UR03DeleteMenuItem");
            this.UR03DeleteMenuItem.BackgroundImage = null;
            this.UR03DeleteMenuItem.Name = "UR03DeleteMenuItem";
            this.UR03DeleteMenuItem.ShortcutKeyDisplayString = null;
            this.UR03DeleteMenuItem.Click += new System.EventHandler(this.UR03DeleteMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.AccessibleDescription = null;
            this.toolStripMenuItem3.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            // 
            // UR03TrackingModeMenuItem
            // 
            this.UR03TrackingModeMenuItem.AccessibleDescription = null;
            this.UR03TrackingModeMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR03TrackingModeMenuItem, "UR03TrackingModeMenuItem");
            this.UR03TrackingModeMenuItem.BackgroundImage = null;
            this.UR03TrackingModeMenuItem.Name = "UR03TrackingModeMenuItem";
            this.UR03TrackingModeMenuItem.ShortcutKeyDisplayString = null;
            this.UR03TrackingModeMenuItem.Click += new System.EventHandler(this.UR03TrackingModeMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.AccessibleDescription = null;
            this.toolStripSeparator3.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // UR03PropertiesMenuItem
            // 
            this.UR03PropertiesMenuItem.AccessibleDescription = null;
            this.UR03PropertiesMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR03PropertiesMenuItem, "UR03PropertiesMenuItem");
            this.UR03PropertiesMenuItem.BackgroundImage = null;
            this.UR03PropertiesMenuItem.Name = "UR03PropertiesMenuItem";
            this.UR03PropertiesMenuItem.ShortcutKeyDisplayString = null;
            this.UR03PropertiesMenuItem.Click += new System.EventHandler(this.UR03PropertiesMenuItem_Click);
            // 
            // tabPage1
            // 
            this.tabPage1.AccessibleDescription = null;
            this.tabPage1.AccessibleName = null;
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.BackgroundImage = null;
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Font = null;
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = null;
            this.groupBox3.AccessibleName = null;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.BackgroundImage = null;
            this.groupBox3.Controls.Add(this.editedZonePanel);
            this.groupBox3.Controls.Add(this.zoneListView);
            this.groupBox3.Font = null;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // editedZonePanel
            // 
            this.editedZonePanel.AccessibleDescription = null;
            this.editedZonePanel.AccessibleName = null;
            resources.ApplyResources(this.editedZonePanel, "editedZonePanel");
            this.editedZonePanel.BackgroundImage = null;
            this.editedZonePanel.Controls.Add(this.Row0Panel, 0, 1);
            this.editedZonePanel.Controls.Add(this.Row1Panel, 0, 2);
            this.editedZonePanel.Controls.Add(this.label5, 0, 0);
            this.editedZonePanel.Controls.Add(this.label6, 0, 3);
            this.editedZonePanel.Font = null;
            this.editedZonePanel.Name = "editedZonePanel";
            // 
            // Row0Panel
            // 
            this.Row0Panel.AccessibleDescription = null;
            this.Row0Panel.AccessibleName = null;
            resources.ApplyResources(this.Row0Panel, "Row0Panel");
            this.Row0Panel.BackgroundImage = null;
            this.Row0Panel.Controls.Add(this.clearEditedZoneButton, 0, 0);
            this.Row0Panel.Controls.Add(this.endZoneEditButton, 1, 0);
            this.Row0Panel.Font = null;
            this.Row0Panel.Name = "Row0Panel";
            // 
            // clearEditedZoneButton
            // 
            this.clearEditedZoneButton.AccessibleDescription = null;
            this.clearEditedZoneButton.AccessibleName = null;
            resources.ApplyResources(this.clearEditedZoneButton, "clearEditedZoneButton");
            this.clearEditedZoneButton.BackgroundImage = null;
            this.clearEditedZoneButton.Font = null;
            this.clearEditedZoneButton.Name = "clearEditedZoneButton";
            this.clearEditedZoneButton.UseVisualStyleBackColor = true;
            this.clearEditedZoneButton.Click += new System.EventHandler(this.clearEditedZoneButton_Click);
            // 
            // endZoneEditButton
            // 
            this.endZoneEditButton.AccessibleDescription = null;
            this.endZoneEditButton.AccessibleName = null;
            resources.ApplyResources(this.endZoneEditButton, "endZoneEditButton");
            this.endZoneEditButton.BackgroundImage = null;
            this.endZoneEditButton.ForeColor = System.Drawing.Color.Blue;
            this.endZoneEditButton.Name = "endZoneEditButton";
            this.endZoneEditButton.UseVisualStyleBackColor = true;
            this.endZoneEditButton.Click += new System.EventHandler(this.endZoneEditButton_Click);
            // 
            // Row1Panel
            // 
            this.Row1Panel.AccessibleDescription = null;
            this.Row1Panel.AccessibleName = null;
            resources.ApplyResources(this.Row1Panel, "Row1Panel");
            this.Row1Panel.BackgroundImage = null;
            this.Row1Panel.Controls.Add(this.DeletePointZoneEditButton, 0, 0);
            this.Row1Panel.Controls.Add(this.AddNewPointZoneEditButton, 1, 0);
            this.Row1Panel.Font = null;
            this.Row1Panel.Name = "Row1Panel";
            // 
            // DeletePointZoneEditButton
            // 
            this.DeletePointZoneEditButton.AccessibleDescription = null;
            this.DeletePointZoneEditButton.AccessibleName = null;
            resources.ApplyResources(this.DeletePointZoneEditButton, "DeletePointZoneEditButton");
            this.DeletePointZoneEditButton.BackgroundImage = null;
            this.DeletePointZoneEditButton.Font = null;
            this.DeletePointZoneEditButton.Name = "DeletePointZoneEditButton";
            this.DeletePointZoneEditButton.UseVisualStyleBackColor = true;
            this.DeletePointZoneEditButton.Click += new System.EventHandler(this.DeletePointZoneEditButton_Click);
            // 
            // AddNewPointZoneEditButton
            // 
            this.AddNewPointZoneEditButton.AccessibleDescription = null;
            this.AddNewPointZoneEditButton.AccessibleName = null;
            resources.ApplyResources(this.AddNewPointZoneEditButton, "AddNewPointZoneEditButton");
            this.AddNewPointZoneEditButton.BackgroundImage = null;
            this.AddNewPointZoneEditButton.Font = null;
            this.AddNewPointZoneEditButton.Name = "AddNewPointZoneEditButton";
            this.AddNewPointZoneEditButton.UseVisualStyleBackColor = true;
            this.AddNewPointZoneEditButton.Click += new System.EventHandler(this.AddNewPointZoneEditButton_Click);
            // 
            // label5
            // 
            this.label5.AccessibleDescription = null;
            this.label5.AccessibleName = null;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Font = null;
            this.label5.ForeColor = System.Drawing.Color.Blue;
            this.label5.Name = "label5";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = null;
            this.label6.AccessibleName = null;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Font = null;
            this.label6.Name = "label6";
            // 
            // zoneListView
            // 
            this.zoneListView.AccessibleDescription = null;
            this.zoneListView.AccessibleName = null;
            resources.ApplyResources(this.zoneListView, "zoneListView");
            this.zoneListView.BackgroundImage = null;
            this.zoneListView.ContextMenuStrip = this.zoneListContextMenu;
            this.zoneListView.Font = null;
            this.zoneListView.FullRowSelect = true;
            this.zoneListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.zoneListView.MultiSelect = false;
            this.zoneListView.Name = "zoneListView";
            this.zoneListView.UseCompatibleStateImageBehavior = false;
            this.zoneListView.View = System.Windows.Forms.View.Details;
            this.zoneListView.SelectedIndexChanged += new System.EventHandler(this.zoneListView_SelectedIndexChanged);
            this.zoneListView.DoubleClick += new System.EventHandler(this.EditZoneMenuItem_Click);
            // 
            // zoneListContextMenu
            // 
            this.zoneListContextMenu.AccessibleDescription = null;
            this.zoneListContextMenu.AccessibleName = null;
            resources.ApplyResources(this.zoneListContextMenu, "zoneListContextMenu");
            this.zoneListContextMenu.BackgroundImage = null;
            this.zoneListContextMenu.Font = null;
            this.zoneListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EditZoneMenuItem,
            this.AddZoneListMenuItem,
            this.DeleteZoneMenuItem});
            this.zoneListContextMenu.Name = "zoneListContextMenu";
            this.zoneListContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.zoneListContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.zoneListContextMenu_Opening);
            // 
            // EditZoneMenuItem
            // 
            this.EditZoneMenuItem.AccessibleDescription = null;
            this.EditZoneMenuItem.AccessibleName = null;
            resources.ApplyResources(this.EditZoneMenuItem, "EditZoneMenuItem");
            this.EditZoneMenuItem.BackgroundImage = null;
            this.EditZoneMenuItem.Name = "EditZoneMenuItem";
            this.EditZoneMenuItem.ShortcutKeyDisplayString = null;
            this.EditZoneMenuItem.Click += new System.EventHandler(this.EditZoneMenuItem_Click);
            // 
            // AddZoneListMenuItem
            // 
            this.AddZoneListMenuItem.AccessibleDescription = null;
            this.AddZoneListMenuItem.AccessibleName = null;
            resources.ApplyResources(this.AddZoneListMenuItem, "AddZoneListMenuItem");
            this.AddZoneListMenuItem.BackgroundImage = null;
            this.AddZoneListMenuItem.Name = "AddZoneListMenuItem";
            this.AddZoneListMenuItem.ShortcutKeyDisplayString = null;
            this.AddZoneListMenuItem.Click += new System.EventHandler(this.AddZoneListMenuItem_Click);
            // 
            // DeleteZoneMenuItem
            // 
            this.DeleteZoneMenuItem.AccessibleDescription = null;
            this.DeleteZoneMenuItem.AccessibleName = null;
            resources.ApplyResources(this.DeleteZoneMenuItem, "DeleteZoneMenuItem");
            this.DeleteZoneMenuItem.BackgroundImage = null;
            this.DeleteZoneMenuItem.Name = "DeleteZoneMenuItem";
            this.DeleteZoneMenuItem.ShortcutKeyDisplayString = null;
            this.DeleteZoneMenuItem.Click += new System.EventHandler(this.DeleteZoneMenuItem_Click);
            // 
            // HSplitContainer
            // 
            this.HSplitContainer.AccessibleDescription = null;
            this.HSplitContainer.AccessibleName = null;
            resources.ApplyResources(this.HSplitContainer, "HSplitContainer");
            this.HSplitContainer.BackgroundImage = null;
            this.HSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.HSplitContainer.Font = null;
            this.HSplitContainer.Name = "HSplitContainer";
            // 
            // HSplitContainer.Panel1
            // 
            this.HSplitContainer.Panel1.AccessibleDescription = null;
            this.HSplitContainer.Panel1.AccessibleName = null;
            resources.ApplyResources(this.HSplitContainer.Panel1, "HSplitContainer.Panel1");
            this.HSplitContainer.Panel1.BackgroundImage = null;
            this.HSplitContainer.Panel1.Controls.Add(this.UR03TrackingPanel);
            this.HSplitContainer.Panel1.Controls.Add(this.MapPictureBox);
            this.HSplitContainer.Panel1.Font = null;
            // 
            // HSplitContainer.Panel2
            // 
            this.HSplitContainer.Panel2.AccessibleDescription = null;
            this.HSplitContainer.Panel2.AccessibleName = null;
            resources.ApplyResources(this.HSplitContainer.Panel2, "HSplitContainer.Panel2");
            this.HSplitContainer.Panel2.BackgroundImage = null;
            this.HSplitContainer.Panel2.Controls.Add(this.SelectedPointListView);
            this.HSplitContainer.Panel2.Font = null;
            // 
            // UR03TrackingPanel
            // 
            this.UR03TrackingPanel.AccessibleDescription = null;
            this.UR03TrackingPanel.AccessibleName = null;
            resources.ApplyResources(this.UR03TrackingPanel, "UR03TrackingPanel");
            this.UR03TrackingPanel.BackColor = System.Drawing.SystemColors.Control;
            this.UR03TrackingPanel.BackgroundImage = null;
            this.UR03TrackingPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UR03TrackingPanel.Controls.Add(this.ur03tracking_multilist);
            this.UR03TrackingPanel.Controls.Add(this.UR03TrackingPanelTitle);
            this.UR03TrackingPanel.Font = null;
            this.UR03TrackingPanel.Name = "UR03TrackingPanel";
            // 
            // UR03TrackingMenu
            // 
            this.UR03TrackingMenu.AccessibleDescription = null;
            this.UR03TrackingMenu.AccessibleName = null;
            resources.ApplyResources(this.UR03TrackingMenu, "UR03TrackingMenu");
            this.UR03TrackingMenu.BackgroundImage = null;
            this.UR03TrackingMenu.Font = null;
            this.UR03TrackingMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UR03StopTrakingMenuItem,
            this.UR03TrackingOverDevice,
            this.UR03RefreshingValueParam,
            this.UR03ShowingInfoNearDevice});
            this.UR03TrackingMenu.Name = "UR03TrackingMenu";
            this.UR03TrackingMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.UR03TrackingMenu.Opening += new System.ComponentModel.CancelEventHandler(this.UR03TrackingMenu_Opening);
            // 
            // UR03StopTrakingMenuItem
            // 
            this.UR03StopTrakingMenuItem.AccessibleDescription = null;
            this.UR03StopTrakingMenuItem.AccessibleName = null;
            resources.ApplyResources(this.UR03StopTrakingMenuItem, "UR03StopTrakingMenuItem");
            this.UR03StopTrakingMenuItem.BackgroundImage = null;
            this.UR03StopTrakingMenuItem.Name = "UR03StopTrakingMenuItem";
            this.UR03StopTrakingMenuItem.ShortcutKeyDisplayString = null;
            this.UR03StopTrakingMenuItem.Click += new System.EventHandler(this.UR03StopTrakingMenuItem_Click);
            // 
            // UR03TrackingOverDevice
            // 
            this.UR03TrackingOverDevice.AccessibleDescription = null;
            this.UR03TrackingOverDevice.AccessibleName = null;
            resources.ApplyResources(this.UR03TrackingOverDevice, "UR03TrackingOverDevice");
            this.UR03TrackingOverDevice.BackgroundImage = null;
            this.UR03TrackingOverDevice.Checked = true;
            this.UR03TrackingOverDevice.CheckOnClick = true;
            this.UR03TrackingOverDevice.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UR03TrackingOverDevice.Name = "UR03TrackingOverDevice";
            this.UR03TrackingOverDevice.ShortcutKeyDisplayString = null;
            // 
            // UR03RefreshingValueParam
            // 
            this.UR03RefreshingValueParam.AccessibleDescription = null;
            this.UR03RefreshingValueParam.AccessibleName = null;
            resources.ApplyResources(this.UR03RefreshingValueParam, "UR03RefreshingValueParam");
            this.UR03RefreshingValueParam.BackgroundImage = null;
            this.UR03RefreshingValueParam.Checked = true;
            this.UR03RefreshingValueParam.CheckOnClick = true;
            this.UR03RefreshingValueParam.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UR03RefreshingValueParam.Name = "UR03RefreshingValueParam";
            this.UR03RefreshingValueParam.ShortcutKeyDisplayString = null;
            // 
            // UR03ShowingInfoNearDevice
            // 
            this.UR03ShowingInfoNearDevice.AccessibleDescription = null;
            this.UR03ShowingInfoNearDevice.AccessibleName = null;
            resources.ApplyResources(this.UR03ShowingInfoNearDevice, "UR03ShowingInfoNearDevice");
            this.UR03ShowingInfoNearDevice.BackgroundImage = null;
            this.UR03ShowingInfoNearDevice.CheckOnClick = true;
            this.UR03ShowingInfoNearDevice.Name = "UR03ShowingInfoNearDevice";
            this.UR03ShowingInfoNearDevice.ShortcutKeyDisplayString = null;
            this.UR03ShowingInfoNearDevice.Click += new System.EventHandler(this.UR03ShowingInfoNearDevice_Click);
            // 
            // UR03TrackingPanelTitle
            // 
            this.UR03TrackingPanelTitle.AccessibleDescription = null;
            this.UR03TrackingPanelTitle.AccessibleName = null;
            resources.ApplyResources(this.UR03TrackingPanelTitle, "UR03TrackingPanelTitle");
            this.UR03TrackingPanelTitle.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.UR03TrackingPanelTitle.Font = null;
            this.UR03TrackingPanelTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.UR03TrackingPanelTitle.Name = "UR03TrackingPanelTitle";
            this.UR03TrackingPanelTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UR03TrackingPanelTitle_MouseMove);
            this.UR03TrackingPanelTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UR03TrackingPanelTitle_MouseDown);
            // 
            // MapPictureBox
            // 
            this.MapPictureBox.AccessibleDescription = null;
            this.MapPictureBox.AccessibleName = null;
            resources.ApplyResources(this.MapPictureBox, "MapPictureBox");
            this.MapPictureBox.BackColor = System.Drawing.Color.White;
            this.MapPictureBox.BackgroundImage = null;
            this.MapPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.MapPictureBox.Font = null;
            this.MapPictureBox.ImageLocation = null;
            this.MapPictureBox.Name = "MapPictureBox";
            this.MapPictureBox.TabStop = false;
            this.MapPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MapPictureBox_MouseMove);
            this.MapPictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MapPictureBox_MouseDoubleClick);
            this.MapPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MapPictureBox_MouseDown);
            this.MapPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MapPictureBox_MouseUp);
            // 
            // SelectedPointListView
            // 
            this.SelectedPointListView.AccessibleDescription = null;
            this.SelectedPointListView.AccessibleName = null;
            resources.ApplyResources(this.SelectedPointListView, "SelectedPointListView");
            this.SelectedPointListView.AutoArrange = false;
            this.SelectedPointListView.BackgroundImage = null;
            this.SelectedPointListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.SelectedPointListView.Font = null;
            this.SelectedPointListView.FullRowSelect = true;
            this.SelectedPointListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.SelectedPointListView.Name = "SelectedPointListView";
            this.SelectedPointListView.UseCompatibleStateImageBehavior = false;
            this.SelectedPointListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // MainStatusStrip
            // 
            this.MainStatusStrip.AccessibleDescription = null;
            this.MainStatusStrip.AccessibleName = null;
            resources.ApplyResources(this.MainStatusStrip, "MainStatusStrip");
            this.MainStatusStrip.BackgroundImage = null;
            this.MainStatusStrip.Font = null;
            this.MainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MainStatusLabel,
            this.CoordStatusLabel,
            this.WorkProgressBar,
            this.trackPointsInfo});
            this.MainStatusStrip.Name = "MainStatusStrip";
            // 
            // MainStatusLabel
            // 
            this.MainStatusLabel.AccessibleDescription = null;
            this.MainStatusLabel.AccessibleName = null;
            resources.ApplyResources(this.MainStatusLabel, "MainStatusLabel");
            this.MainStatusLabel.BackgroundImage = null;
            this.MainStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.MainStatusLabel.Name = "MainStatusLabel";
            // 
            // CoordStatusLabel
            // 
            this.CoordStatusLabel.AccessibleDescription = null;
            this.CoordStatusLabel.AccessibleName = null;
            resources.ApplyResources(this.CoordStatusLabel, "CoordStatusLabel");
            this.CoordStatusLabel.BackgroundImage = null;
            this.CoordStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.CoordStatusLabel.Name = "CoordStatusLabel";
            // 
            // WorkProgressBar
            // 
            this.WorkProgressBar.AccessibleDescription = null;
            this.WorkProgressBar.AccessibleName = null;
            resources.ApplyResources(this.WorkProgressBar, "WorkProgressBar");
            this.WorkProgressBar.Name = "WorkProgressBar";
            this.WorkProgressBar.Step = 1;
            // 
            // trackPointsInfo
            // 
            this.trackPointsInfo.AccessibleDescription = null;
            this.trackPointsInfo.AccessibleName = null;
            resources.ApplyResources(this.trackPointsInfo, "trackPointsInfo");
            this.trackPointsInfo.BackgroundImage = null;
            this.trackPointsInfo.Name = "trackPointsInfo";
            // 
            // MainMenu
            // 
            this.MainMenu.AccessibleDescription = null;
            this.MainMenu.AccessibleName = null;
            resources.ApplyResources(this.MainMenu, "MainMenu");
            this.MainMenu.BackColor = System.Drawing.SystemColors.Control;
            this.MainMenu.BackgroundImage = null;
            this.MainMenu.Font = null;
            this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileMenuItem,
            this.ViewMenuItem,
            this.ServiceMenuItem,
            this.HelpMenuItem});
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // FileMenuItem
            // 
            this.FileMenuItem.AccessibleDescription = null;
            this.FileMenuItem.AccessibleName = null;
            resources.ApplyResources(this.FileMenuItem, "FileMenuItem");
            this.FileMenuItem.BackgroundImage = null;
            this.FileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SearchNewUR02DevicesMenuItem,
            this.SearchLostUR02DevicesMenuItem,
            this.SearchElementsSeparatorMenuItem,
            this.ImportAndExport,
            this.toolStripMenuItem1,
            this.LoadMapFromInternet,
            this.ExitMenuItem});
            this.FileMenuItem.Name = "FileMenuItem";
            this.FileMenuItem.ShortcutKeyDisplayString = null;
            // 
            // SearchNewUR02DevicesMenuItem
            // 
            this.SearchNewUR02DevicesMenuItem.AccessibleDescription = null;
            this.SearchNewUR02DevicesMenuItem.AccessibleName = null;
            resources.ApplyResources(this.SearchNewUR02DevicesMenuItem, "SearchNewUR02DevicesMenuItem");
            this.SearchNewUR02DevicesMenuItem.BackgroundImage = null;
            this.SearchNewUR02DevicesMenuItem.Name = "SearchNewUR02DevicesMenuItem";
            this.SearchNewUR02DevicesMenuItem.ShortcutKeyDisplayString = null;
            this.SearchNewUR02DevicesMenuItem.Click += new System.EventHandler(this.SearchNewUR02DevicesMenuItem_Click);
            // 
            // SearchLostUR02DevicesMenuItem
            // 
            this.SearchLostUR02DevicesMenuItem.AccessibleDescription = null;
            this.SearchLostUR02DevicesMenuItem.AccessibleName = null;
            resources.ApplyResources(this.SearchLostUR02DevicesMenuItem, "SearchLostUR02DevicesMenuItem");
            this.SearchLostUR02DevicesMenuItem.BackgroundImage = null;
            this.SearchLostUR02DevicesMenuItem.Name = "SearchLostUR02DevicesMenuItem";
            this.SearchLostUR02DevicesMenuItem.ShortcutKeyDisplayString = null;
            this.SearchLostUR02DevicesMenuItem.Click += new System.EventHandler(this.SearchLostUR02DevicesMenuItem_Click);
            // 
            // SearchElementsSeparatorMenuItem
            // 
            this.SearchElementsSeparatorMenuItem.AccessibleDescription = null;
            this.SearchElementsSeparatorMenuItem.AccessibleName = null;
            resources.ApplyResources(this.SearchElementsSeparatorMenuItem, "SearchElementsSeparatorMenuItem");
            this.SearchElementsSeparatorMenuItem.Name = "SearchElementsSeparatorMenuItem";
            // 
            // ImportAndExport
            // 
            this.ImportAndExport.AccessibleDescription = null;
            this.ImportAndExport.AccessibleName = null;
            resources.ApplyResources(this.ImportAndExport, "ImportAndExport");
            this.ImportAndExport.BackgroundImage = null;
            this.ImportAndExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowCSVTrackMenuItem,
            this.ExportTrackToCSVMenuItem,
            this.toolStripSeparator5,
            this.ImportZonesMenuItem,
            this.ExportZonesMenuItem});
            this.ImportAndExport.Name = "ImportAndExport";
            this.ImportAndExport.ShortcutKeyDisplayString = null;
            // 
            // ShowCSVTrackMenuItem
            // 
            this.ShowCSVTrackMenuItem.AccessibleDescription = null;
            this.ShowCSVTrackMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ShowCSVTrackMenuItem, "ShowCSVTrackMenuItem");
            this.ShowCSVTrackMenuItem.BackgroundImage = null;
            this.ShowCSVTrackMenuItem.Name = "ShowCSVTrackMenuItem";
            this.ShowCSVTrackMenuItem.ShortcutKeyDisplayString = null;
            this.ShowCSVTrackMenuItem.Click += new System.EventHandler(this.ShowCSVTrackMenuItem_Click);
            // 
            // ExportTrackToCSVMenuItem
            // 
            this.ExportTrackToCSVMenuItem.AccessibleDescription = null;
            this.ExportTrackToCSVMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ExportTrackToCSVMenuItem, "ExportTrackToCSVMenuItem");
            this.ExportTrackToCSVMenuItem.BackgroundImage = null;
            this.ExportTrackToCSVMenuItem.Name = "ExportTrackToCSVMenuItem";
            this.ExportTrackToCSVMenuItem.ShortcutKeyDisplayString = null;
            this.ExportTrackToCSVMenuItem.Click += new System.EventHandler(this.ExportTrackToCSVMenuItemMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.AccessibleDescription = null;
            this.toolStripSeparator5.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // ImportZonesMenuItem
            // 
            this.ImportZonesMenuItem.AccessibleDescription = null;
            this.ImportZonesMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ImportZonesMenuItem, "ImportZonesMenuItem");
            this.ImportZonesMenuItem.BackgroundImage = null;
            this.ImportZonesMenuItem.Name = "ImportZonesMenuItem";
            this.ImportZonesMenuItem.ShortcutKeyDisplayString = null;
            this.ImportZonesMenuItem.Click += new System.EventHandler(this.ImportZonesMenuItem_Click);
            // 
            // ExportZonesMenuItem
            // 
            this.ExportZonesMenuItem.AccessibleDescription = null;
            this.ExportZonesMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ExportZonesMenuItem, "ExportZonesMenuItem");
            this.ExportZonesMenuItem.BackgroundImage = null;
            this.ExportZonesMenuItem.Name = "ExportZonesMenuItem";
            this.ExportZonesMenuItem.ShortcutKeyDisplayString = null;
            this.ExportZonesMenuItem.Click += new System.EventHandler(this.ExportZonesMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.AccessibleDescription = null;
            this.toolStripMenuItem1.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            // 
            // LoadMapFromInternet
            // 
            this.LoadMapFromInternet.AccessibleDescription = null;
            this.LoadMapFromInternet.AccessibleName = null;
            resources.ApplyResources(this.LoadMapFromInternet, "LoadMapFromInternet");
            this.LoadMapFromInternet.BackgroundImage = null;
            this.LoadMapFromInternet.CheckOnClick = true;
            this.LoadMapFromInternet.Name = "LoadMapFromInternet";
            this.LoadMapFromInternet.ShortcutKeyDisplayString = null;
            this.LoadMapFromInternet.Click += new System.EventHandler(this.LoadMapFromInternet_Click);
            // 
            // ExitMenuItem
            // 
            this.ExitMenuItem.AccessibleDescription = null;
            this.ExitMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ExitMenuItem, "ExitMenuItem");
            this.ExitMenuItem.BackgroundImage = null;
            this.ExitMenuItem.Name = "ExitMenuItem";
            this.ExitMenuItem.ShortcutKeyDisplayString = null;
            this.ExitMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
            // 
            // ViewMenuItem
            // 
            this.ViewMenuItem.AccessibleDescription = null;
            this.ViewMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ViewMenuItem, "ViewMenuItem");
            this.ViewMenuItem.BackgroundImage = null;
            this.ViewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ViewDeviceAndZone,
            this.ViewDevicesUR02,
            this.ToolbarCommonMenuItem,
            this.ConfigurateTrackToolStripMenuItem,
            this.ViewParametersTrack,
            this.ViewStatusBar,
            this.ViewReset});
            this.ViewMenuItem.Name = "ViewMenuItem";
            this.ViewMenuItem.ShortcutKeyDisplayString = null;
            // 
            // ViewDeviceAndZone
            // 
            this.ViewDeviceAndZone.AccessibleDescription = null;
            this.ViewDeviceAndZone.AccessibleName = null;
            resources.ApplyResources(this.ViewDeviceAndZone, "ViewDeviceAndZone");
            this.ViewDeviceAndZone.BackgroundImage = null;
            this.ViewDeviceAndZone.Checked = true;
            this.ViewDeviceAndZone.CheckOnClick = true;
            this.ViewDeviceAndZone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ViewDeviceAndZone.Name = "ViewDeviceAndZone";
            this.ViewDeviceAndZone.ShortcutKeyDisplayString = null;
            this.ViewDeviceAndZone.CheckedChanged += new System.EventHandler(this.ViewDeviceAndZone_CheckedChanged);
            // 
            // ViewDevicesUR02
            // 
            this.ViewDevicesUR02.AccessibleDescription = null;
            this.ViewDevicesUR02.AccessibleName = null;
            resources.ApplyResources(this.ViewDevicesUR02, "ViewDevicesUR02");
            this.ViewDevicesUR02.BackgroundImage = null;
            this.ViewDevicesUR02.CheckOnClick = true;
            this.ViewDevicesUR02.Name = "ViewDevicesUR02";
            this.ViewDevicesUR02.ShortcutKeyDisplayString = null;
            this.ViewDevicesUR02.CheckedChanged += new System.EventHandler(this.ViewDevicesUR02_CheckedChanged);
            // 
            // ToolbarCommonMenuItem
            // 
            this.ToolbarCommonMenuItem.AccessibleDescription = null;
            this.ToolbarCommonMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ToolbarCommonMenuItem, "ToolbarCommonMenuItem");
            this.ToolbarCommonMenuItem.BackgroundImage = null;
            this.ToolbarCommonMenuItem.Checked = true;
            this.ToolbarCommonMenuItem.CheckOnClick = true;
            this.ToolbarCommonMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolbarCommonMenuItem.Name = "ToolbarCommonMenuItem";
            this.ToolbarCommonMenuItem.ShortcutKeyDisplayString = null;
            this.ToolbarCommonMenuItem.CheckedChanged += new System.EventHandler(this.ViewNavigationTrack_CheckedChanged);
            // 
            // ConfigurateTrackToolStripMenuItem
            // 
            this.ConfigurateTrackToolStripMenuItem.AccessibleDescription = null;
            this.ConfigurateTrackToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ConfigurateTrackToolStripMenuItem, "ConfigurateTrackToolStripMenuItem");
            this.ConfigurateTrackToolStripMenuItem.BackgroundImage = null;
            this.ConfigurateTrackToolStripMenuItem.CheckOnClick = true;
            this.ConfigurateTrackToolStripMenuItem.Name = "ConfigurateTrackToolStripMenuItem";
            this.ConfigurateTrackToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.ConfigurateTrackToolStripMenuItem.CheckedChanged += new System.EventHandler(this.ConfigurateTrackToolStripMenuItem_CheckedChanged);
            // 
            // ViewParametersTrack
            // 
            this.ViewParametersTrack.AccessibleDescription = null;
            this.ViewParametersTrack.AccessibleName = null;
            resources.ApplyResources(this.ViewParametersTrack, "ViewParametersTrack");
            this.ViewParametersTrack.BackgroundImage = null;
            this.ViewParametersTrack.CheckOnClick = true;
            this.ViewParametersTrack.Name = "ViewParametersTrack";
            this.ViewParametersTrack.ShortcutKeyDisplayString = null;
            this.ViewParametersTrack.CheckedChanged += new System.EventHandler(this.ViewParametersTrack_CheckedChanged);
            // 
            // ViewStatusBar
            // 
            this.ViewStatusBar.AccessibleDescription = null;
            this.ViewStatusBar.AccessibleName = null;
            resources.ApplyResources(this.ViewStatusBar, "ViewStatusBar");
            this.ViewStatusBar.BackgroundImage = null;
            this.ViewStatusBar.Checked = true;
            this.ViewStatusBar.CheckOnClick = true;
            this.ViewStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ViewStatusBar.Name = "ViewStatusBar";
            this.ViewStatusBar.ShortcutKeyDisplayString = null;
            this.ViewStatusBar.CheckedChanged += new System.EventHandler(this.ViewStatusBar_CheckedChanged);
            // 
            // ViewReset
            // 
            this.ViewReset.AccessibleDescription = null;
            this.ViewReset.AccessibleName = null;
            resources.ApplyResources(this.ViewReset, "ViewReset");
            this.ViewReset.BackgroundImage = null;
            this.ViewReset.Name = "ViewReset";
            this.ViewReset.ShortcutKeyDisplayString = null;
            this.ViewReset.Click += new System.EventHandler(this.ViewReset_Click);
            // 
            // ServiceMenuItem
            // 
            this.ServiceMenuItem.AccessibleDescription = null;
            this.ServiceMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ServiceMenuItem, "ServiceMenuItem");
            this.ServiceMenuItem.BackgroundImage = null;
            this.ServiceMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ClearRulerMenuItem,
            this.CoordFmtMenuItem,
            this.toolStripSeparator2,
            this.SaveCurrentMapToFileMenuItem,
            this.ReloadMapToCacheMenuItem,
            this.toolStripMenuItem2,
            this.GenerateReportMenuItem,
            this.editFuelCalTableMenuItem,
            this.toolStripMenuItem6,
            this.OptionsMenuItem});
            this.ServiceMenuItem.Name = "ServiceMenuItem";
            this.ServiceMenuItem.ShortcutKeyDisplayString = null;
            // 
            // ClearRulerMenuItem
            // 
            this.ClearRulerMenuItem.AccessibleDescription = null;
            this.ClearRulerMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ClearRulerMenuItem, "ClearRulerMenuItem");
            this.ClearRulerMenuItem.BackgroundImage = null;
            this.ClearRulerMenuItem.Name = "ClearRulerMenuItem";
            this.ClearRulerMenuItem.ShortcutKeyDisplayString = null;
            this.ClearRulerMenuItem.Click += new System.EventHandler(this.ClearRulerToolStripButton_Click);
            // 
            // CoordFmtMenuItem
            // 
            this.CoordFmtMenuItem.AccessibleDescription = null;
            this.CoordFmtMenuItem.AccessibleName = null;
            resources.ApplyResources(this.CoordFmtMenuItem, "CoordFmtMenuItem");
            this.CoordFmtMenuItem.BackgroundImage = null;
            this.CoordFmtMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DegMenuItem,
            this.DegMinMenuItem,
            this.DegMinSecMenuItem});
            this.CoordFmtMenuItem.Name = "CoordFmtMenuItem";
            this.CoordFmtMenuItem.ShortcutKeyDisplayString = null;
            // 
            // DegMenuItem
            // 
            this.DegMenuItem.AccessibleDescription = null;
            this.DegMenuItem.AccessibleName = null;
            resources.ApplyResources(this.DegMenuItem, "DegMenuItem");
            this.DegMenuItem.BackgroundImage = null;
            this.DegMenuItem.Name = "DegMenuItem";
            this.DegMenuItem.ShortcutKeyDisplayString = null;
            this.DegMenuItem.Tag = "D";
            this.DegMenuItem.Click += new System.EventHandler(this.CoordFormatToolStripMenuItem_Click);
            // 
            // DegMinMenuItem
            // 
            this.DegMinMenuItem.AccessibleDescription = null;
            this.DegMinMenuItem.AccessibleName = null;
            resources.ApplyResources(this.DegMinMenuItem, "DegMinMenuItem");
            this.DegMinMenuItem.BackgroundImage = null;
            this.DegMinMenuItem.Name = "DegMinMenuItem";
            this.DegMinMenuItem.ShortcutKeyDisplayString = null;
            this.DegMinMenuItem.Tag = "DM";
            this.DegMinMenuItem.Click += new System.EventHandler(this.CoordFormatToolStripMenuItem_Click);
            // 
            // DegMinSecMenuItem
            // 
            this.DegMinSecMenuItem.AccessibleDescription = null;
            this.DegMinSecMenuItem.AccessibleName = null;
            resources.ApplyResources(this.DegMinSecMenuItem, "DegMinSecMenuItem");
            this.DegMinSecMenuItem.BackgroundImage = null;
            this.DegMinSecMenuItem.Name = "DegMinSecMenuItem";
            this.DegMinSecMenuItem.ShortcutKeyDisplayString = null;
            this.DegMinSecMenuItem.Tag = "DMS";
            this.DegMinSecMenuItem.Click += new System.EventHandler(this.CoordFormatToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // SaveCurrentMapToFileMenuItem
            // 
            this.SaveCurrentMapToFileMenuItem.AccessibleDescription = null;
            this.SaveCurrentMapToFileMenuItem.AccessibleName = null;
            resources.ApplyResources(this.SaveCurrentMapToFileMenuItem, "SaveCurrentMapToFileMenuItem");
            this.SaveCurrentMapToFileMenuItem.BackgroundImage = null;
            this.SaveCurrentMapToFileMenuItem.Name = "SaveCurrentMapToFileMenuItem";
            this.SaveCurrentMapToFileMenuItem.ShortcutKeyDisplayString = null;
            this.SaveCurrentMapToFileMenuItem.Click += new System.EventHandler(this.SaveCurrentMapToFileMenuItem_Click);
            // 
            // ReloadMapToCacheMenuItem
            // 
            this.ReloadMapToCacheMenuItem.AccessibleDescription = null;
            this.ReloadMapToCacheMenuItem.AccessibleName = null;
            resources.ApplyResources(this.ReloadMapToCacheMenuItem, "ReloadMapToCacheMenuItem");
            this.ReloadMapToCacheMenuItem.BackgroundImage = null;
            this.ReloadMapToCacheMenuItem.Name = "ReloadMapToCacheMenuItem";
            this.ReloadMapToCacheMenuItem.ShortcutKeyDisplayString = null;
            this.ReloadMapToCacheMenuItem.Click += new System.EventHandler(this.ReloadMapCacheToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.AccessibleDescription = null;
            this.toolStripMenuItem2.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            // 
            // GenerateReportMenuItem
            // 
            this.GenerateReportMenuItem.AccessibleDescription = null;
            this.GenerateReportMenuItem.AccessibleName = null;
            resources.ApplyResources(this.GenerateReportMenuItem, "GenerateReportMenuItem");
            this.GenerateReportMenuItem.BackgroundImage = null;
            this.GenerateReportMenuItem.Name = "GenerateReportMenuItem";
            this.GenerateReportMenuItem.ShortcutKeyDisplayString = null;
            this.GenerateReportMenuItem.Click += new System.EventHandler(this.GenerateReportMenuItem_Click);
            // 
            // editFuelCalTableMenuItem
            // 
            this.editFuelCalTableMenuItem.AccessibleDescription = null;
            this.editFuelCalTableMenuItem.AccessibleName = null;
            resources.ApplyResources(this.editFuelCalTableMenuItem, "editFuelCalTableMenuItem");
            this.editFuelCalTableMenuItem.BackgroundImage = null;
            this.editFuelCalTableMenuItem.Name = "editFuelCalTableMenuItem";
            this.editFuelCalTableMenuItem.ShortcutKeyDisplayString = null;
            this.editFuelCalTableMenuItem.Click += new System.EventHandler(this.editFuelCalTableMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.AccessibleDescription = null;
            this.toolStripMenuItem6.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            // 
            // OptionsMenuItem
            // 
            this.OptionsMenuItem.AccessibleDescription = null;
            this.OptionsMenuItem.AccessibleName = null;
            resources.ApplyResources(this.OptionsMenuItem, "OptionsMenuItem");
            this.OptionsMenuItem.BackgroundImage = null;
            this.OptionsMenuItem.Image = global::PELMENIA.Properties.Resources.customize16x16;
            this.OptionsMenuItem.Name = "OptionsMenuItem";
            this.OptionsMenuItem.ShortcutKeyDisplayString = null;
            this.OptionsMenuItem.Click += new System.EventHandler(this.OptionsToolStripMenuItem_Click);
            // 
            // HelpMenuItem
            // 
            this.HelpMenuItem.AccessibleDescription = null;
            this.HelpMenuItem.AccessibleName = null;
            resources.ApplyResources(this.HelpMenuItem, "HelpMenuItem");
            this.HelpMenuItem.BackgroundImage = null;
            this.HelpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HelpToolStripMenuItem,
            this.CheckUpdatesMenuItem,
            this.toolStripMenuItem4,
            this.SelectedPointInfoToolStripMenuItem,
            this.AboutMenuItem});
            this.HelpMenuItem.Name = "HelpMenuItem";
            this.HelpMenuItem.ShortcutKeyDisplayString = null;
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.AccessibleDescription = null;
            this.HelpToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.HelpToolStripMenuItem, "HelpToolStripMenuItem");
            this.HelpToolStripMenuItem.BackgroundImage = null;
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            this.HelpToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.HelpToolStripMenuItem.Click += new System.EventHandler(this.HelpToolStripMenuItem_Click);
            // 
            // CheckUpdatesMenuItem
            // 
            this.CheckUpdatesMenuItem.AccessibleDescription = null;
            this.CheckUpdatesMenuItem.AccessibleName = null;
            resources.ApplyResources(this.CheckUpdatesMenuItem, "CheckUpdatesMenuItem");
            this.CheckUpdatesMenuItem.BackgroundImage = null;
            this.CheckUpdatesMenuItem.Name = "CheckUpdatesMenuItem";
            this.CheckUpdatesMenuItem.ShortcutKeyDisplayString = null;
            this.CheckUpdatesMenuItem.Click += new System.EventHandler(this.CheckUpdatesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.AccessibleDescription = null;
            this.toolStripMenuItem4.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            // 
            // SelectedPointInfoToolStripMenuItem
            // 
            this.SelectedPointInfoToolStripMenuItem.AccessibleDescription = null;
            this.SelectedPointInfoToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.SelectedPointInfoToolStripMenuItem, "SelectedPointInfoToolStripMenuItem");
            this.SelectedPointInfoToolStripMenuItem.BackgroundImage = null;
            this.SelectedPointInfoToolStripMenuItem.Name = "SelectedPointInfoToolStripMenuItem";
            this.SelectedPointInfoToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.SelectedPointInfoToolStripMenuItem.Click += new System.EventHandler(this.SelectedPointInfoToolStripMenuItem_Click);
            // 
            // AboutMenuItem
            // 
            this.AboutMenuItem.AccessibleDescription = null;
            this.AboutMenuItem.AccessibleName = null;
            resources.ApplyResources(this.AboutMenuItem, "AboutMenuItem");
            this.AboutMenuItem.BackgroundImage = null;
            this.AboutMenuItem.Name = "AboutMenuItem";
            this.AboutMenuItem.ShortcutKeyDisplayString = null;
            this.AboutMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
            // 
            // StatusImageList
            // 
            this.StatusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("StatusImageList.ImageStream")));
            this.StatusImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.StatusImageList.Images.SetKeyName(0, "align center.gif");
            this.StatusImageList.Images.SetKeyName(1, "align full.gif");
            this.StatusImageList.Images.SetKeyName(2, "align left.gif");
            this.StatusImageList.Images.SetKeyName(3, "align right.gif");
            this.StatusImageList.Images.SetKeyName(4, "attach.gif");
            this.StatusImageList.Images.SetKeyName(5, "Autoformat Document.gif");
            this.StatusImageList.Images.SetKeyName(6, "Autoformat Grid.gif");
            this.StatusImageList.Images.SetKeyName(7, "Autoformat Spreadsheet.gif");
            this.StatusImageList.Images.SetKeyName(8, "back.gif");
            this.StatusImageList.Images.SetKeyName(9, "bar chart.gif");
            this.StatusImageList.Images.SetKeyName(10, "barcode.gif");
            this.StatusImageList.Images.SetKeyName(11, "Blue Square Button.gif");
            this.StatusImageList.Images.SetKeyName(12, "Bold.gif");
            this.StatusImageList.Images.SetKeyName(13, "Box Closed.gif");
            this.StatusImageList.Images.SetKeyName(14, "Box Open.gif");
            this.StatusImageList.Images.SetKeyName(15, "bring to front.gif");
            this.StatusImageList.Images.SetKeyName(16, "BringToFront.gif");
            this.StatusImageList.Images.SetKeyName(17, "Brown Square Button.gif");
            this.StatusImageList.Images.SetKeyName(18, "Build.gif");
            this.StatusImageList.Images.SetKeyName(19, "bullets.gif");
            this.StatusImageList.Images.SetKeyName(20, "cabinet.gif");
            this.StatusImageList.Images.SetKeyName(21, "Calculator.gif");
            this.StatusImageList.Images.SetKeyName(22, "calendar.gif");
            this.StatusImageList.Images.SetKeyName(23, "Camera.gif");
            this.StatusImageList.Images.SetKeyName(24, "card file.gif");
            this.StatusImageList.Images.SetKeyName(25, "Centre Across Cells.gif");
            this.StatusImageList.Images.SetKeyName(26, "clear.gif");
            this.StatusImageList.Images.SetKeyName(27, "clock-2.gif");
            this.StatusImageList.Images.SetKeyName(28, "clock.gif");
            this.StatusImageList.Images.SetKeyName(29, "close.gif");
            this.StatusImageList.Images.SetKeyName(30, "colour picker.gif");
            this.StatusImageList.Images.SetKeyName(31, "command prompt.gif");
            this.StatusImageList.Images.SetKeyName(32, "compile.gif");
            this.StatusImageList.Images.SetKeyName(33, "computer.gif");
            this.StatusImageList.Images.SetKeyName(34, "Configure.gif");
            this.StatusImageList.Images.SetKeyName(35, "Connect-3.gif");
            this.StatusImageList.Images.SetKeyName(36, "copy.gif");
            this.StatusImageList.Images.SetKeyName(37, "Credit Card.gif");
            this.StatusImageList.Images.SetKeyName(38, "crop.gif");
            this.StatusImageList.Images.SetKeyName(39, "Currency.gif");
            this.StatusImageList.Images.SetKeyName(40, "cut-2.gif");
            this.StatusImageList.Images.SetKeyName(41, "cut.gif");
            this.StatusImageList.Images.SetKeyName(42, "Database Add.gif");
            this.StatusImageList.Images.SetKeyName(43, "Database Close.gif");
            this.StatusImageList.Images.SetKeyName(44, "Database Edit.gif");
            this.StatusImageList.Images.SetKeyName(45, "Database Open.gif");
            this.StatusImageList.Images.SetKeyName(46, "Database Remove.gif");
            this.StatusImageList.Images.SetKeyName(47, "Database Security.gif");
            this.StatusImageList.Images.SetKeyName(48, "Database.gif");
            this.StatusImageList.Images.SetKeyName(49, "date and time.gif");
            this.StatusImageList.Images.SetKeyName(50, "db cancel.gif");
            this.StatusImageList.Images.SetKeyName(51, "db delete.gif");
            this.StatusImageList.Images.SetKeyName(52, "db edit.gif");
            this.StatusImageList.Images.SetKeyName(53, "db first.gif");
            this.StatusImageList.Images.SetKeyName(54, "db insert.gif");
            this.StatusImageList.Images.SetKeyName(55, "db last.gif");
            this.StatusImageList.Images.SetKeyName(56, "db next.gif");
            this.StatusImageList.Images.SetKeyName(57, "db post.gif");
            this.StatusImageList.Images.SetKeyName(58, "db previous.gif");
            this.StatusImageList.Images.SetKeyName(59, "db refresh.gif");
            this.StatusImageList.Images.SetKeyName(60, "Decrease Decimals.gif");
            this.StatusImageList.Images.SetKeyName(61, "delete.gif");
            this.StatusImageList.Images.SetKeyName(62, "design.gif");
            this.StatusImageList.Images.SetKeyName(63, "Dialog.gif");
            this.StatusImageList.Images.SetKeyName(64, "Disconnect-3.gif");
            this.StatusImageList.Images.SetKeyName(65, "Download and Open.gif");
            this.StatusImageList.Images.SetKeyName(66, "edit- style 2.gif");
            this.StatusImageList.Images.SetKeyName(67, "edit.gif");
            this.StatusImageList.Images.SetKeyName(68, "Execute.gif");
            this.StatusImageList.Images.SetKeyName(69, "Exit.gif");
            this.StatusImageList.Images.SetKeyName(70, "favs.gif");
            this.StatusImageList.Images.SetKeyName(71, "fill colour.gif");
            this.StatusImageList.Images.SetKeyName(72, "Fill Down.gif");
            this.StatusImageList.Images.SetKeyName(73, "Fill Left.gif");
            this.StatusImageList.Images.SetKeyName(74, "Fill Right.gif");
            this.StatusImageList.Images.SetKeyName(75, "Fill Up.gif");
            this.StatusImageList.Images.SetKeyName(76, "filter-2.gif");
            this.StatusImageList.Images.SetKeyName(77, "filter.gif");
            this.StatusImageList.Images.SetKeyName(78, "first.gif");
            this.StatusImageList.Images.SetKeyName(79, "folder options.gif");
            this.StatusImageList.Images.SetKeyName(80, "folder search.gif");
            this.StatusImageList.Images.SetKeyName(81, "Folder.gif");
            this.StatusImageList.Images.SetKeyName(82, "folders.gif");
            this.StatusImageList.Images.SetKeyName(83, "font size.gif");
            this.StatusImageList.Images.SetKeyName(84, "fontstyl.gif");
            this.StatusImageList.Images.SetKeyName(85, "Format Painter.gif");
            this.StatusImageList.Images.SetKeyName(86, "forward.gif");
            this.StatusImageList.Images.SetKeyName(87, "Full Screen.gif");
            this.StatusImageList.Images.SetKeyName(88, "function.gif");
            this.StatusImageList.Images.SetKeyName(89, "goto line - style 2.gif");
            this.StatusImageList.Images.SetKeyName(90, "goto line.gif");
            this.StatusImageList.Images.SetKeyName(91, "Green Square Button.gif");
            this.StatusImageList.Images.SetKeyName(92, "Grid Column Width.gif");
            this.StatusImageList.Images.SetKeyName(93, "grid delete column- style 2.gif");
            this.StatusImageList.Images.SetKeyName(94, "grid delete column.gif");
            this.StatusImageList.Images.SetKeyName(95, "grid delete row- style 2.gif");
            this.StatusImageList.Images.SetKeyName(96, "grid delete row.gif");
            this.StatusImageList.Images.SetKeyName(97, "grid insert column- style 2.gif");
            this.StatusImageList.Images.SetKeyName(98, "grid insert column.gif");
            this.StatusImageList.Images.SetKeyName(99, "grid insert row- style 2.gif");
            this.StatusImageList.Images.SetKeyName(100, "grid insert row.gif");
            this.StatusImageList.Images.SetKeyName(101, "grid merge cells.gif");
            this.StatusImageList.Images.SetKeyName(102, "Grid Row Height.gif");
            this.StatusImageList.Images.SetKeyName(103, "grid select column- style 2.gif");
            this.StatusImageList.Images.SetKeyName(104, "grid select column.gif");
            this.StatusImageList.Images.SetKeyName(105, "grid select row- style 2.gif");
            this.StatusImageList.Images.SetKeyName(106, "grid select row.gif");
            this.StatusImageList.Images.SetKeyName(107, "grid split cells.gif");
            this.StatusImageList.Images.SetKeyName(108, "grid.gif");
            this.StatusImageList.Images.SetKeyName(109, "Group.gif");
            this.StatusImageList.Images.SetKeyName(110, "guid.gif");
            this.StatusImageList.Images.SetKeyName(111, "hammer.gif");
            this.StatusImageList.Images.SetKeyName(112, "help-2.gif");
            this.StatusImageList.Images.SetKeyName(113, "help.gif");
            this.StatusImageList.Images.SetKeyName(114, "history.gif");
            this.StatusImageList.Images.SetKeyName(115, "home.gif");
            this.StatusImageList.Images.SetKeyName(116, "image.gif");
            this.StatusImageList.Images.SetKeyName(117, "Increase Decimals.gif");
            this.StatusImageList.Images.SetKeyName(118, "indent decrease.gif");
            this.StatusImageList.Images.SetKeyName(119, "indent increase.gif");
            this.StatusImageList.Images.SetKeyName(120, "Information-2.gif");
            this.StatusImageList.Images.SetKeyName(121, "Information.gif");
            this.StatusImageList.Images.SetKeyName(122, "insert image.gif");
            this.StatusImageList.Images.SetKeyName(123, "internet.gif");
            this.StatusImageList.Images.SetKeyName(124, "Italic.gif");
            this.StatusImageList.Images.SetKeyName(125, "Key.gif");
            this.StatusImageList.Images.SetKeyName(126, "keyboard.gif");
            this.StatusImageList.Images.SetKeyName(127, "last.gif");
            this.StatusImageList.Images.SetKeyName(128, "launch.gif");
            this.StatusImageList.Images.SetKeyName(129, "line style.gif");
            this.StatusImageList.Images.SetKeyName(130, "link.gif");
            this.StatusImageList.Images.SetKeyName(131, "lock.gif");
            this.StatusImageList.Images.SetKeyName(132, "mail- style 2.gif");
            this.StatusImageList.Images.SetKeyName(133, "mail.gif");
            this.StatusImageList.Images.SetKeyName(134, "microphone.gif");
            this.StatusImageList.Images.SetKeyName(135, "minus.gif");
            this.StatusImageList.Images.SetKeyName(136, "move to.gif");
            this.StatusImageList.Images.SetKeyName(137, "Movie.gif");
            this.StatusImageList.Images.SetKeyName(138, "new (overlay).gif");
            this.StatusImageList.Images.SetKeyName(139, "New Folder.gif");
            this.StatusImageList.Images.SetKeyName(140, "new- style 2.gif");
            this.StatusImageList.Images.SetKeyName(141, "new- style 3.gif");
            this.StatusImageList.Images.SetKeyName(142, "new.gif");
            this.StatusImageList.Images.SetKeyName(143, "news.gif");
            this.StatusImageList.Images.SetKeyName(144, "next page.gif");
            this.StatusImageList.Images.SetKeyName(145, "next.gif");
            this.StatusImageList.Images.SetKeyName(146, "Next-Set 2.gif");
            this.StatusImageList.Images.SetKeyName(147, "normal view.gif");
            this.StatusImageList.Images.SetKeyName(148, "note.gif");
            this.StatusImageList.Images.SetKeyName(149, "number pages.gif");
            this.StatusImageList.Images.SetKeyName(150, "numbering.gif");
            this.StatusImageList.Images.SetKeyName(151, "Objects.gif");
            this.StatusImageList.Images.SetKeyName(152, "open.gif");
            this.StatusImageList.Images.SetKeyName(153, "Options.gif");
            this.StatusImageList.Images.SetKeyName(154, "Page Break.gif");
            this.StatusImageList.Images.SetKeyName(155, "page number.gif");
            this.StatusImageList.Images.SetKeyName(156, "page setup.gif");
            this.StatusImageList.Images.SetKeyName(157, "paragraph.gif");
            this.StatusImageList.Images.SetKeyName(158, "Parcel.gif");
            this.StatusImageList.Images.SetKeyName(159, "paste.gif");
            this.StatusImageList.Images.SetKeyName(160, "pie chart.gif");
            this.StatusImageList.Images.SetKeyName(161, "Play.gif");
            this.StatusImageList.Images.SetKeyName(162, "plus.gif");
            this.StatusImageList.Images.SetKeyName(163, "previous page.gif");
            this.StatusImageList.Images.SetKeyName(164, "previous.gif");
            this.StatusImageList.Images.SetKeyName(165, "Previous-Set 2.gif");
            this.StatusImageList.Images.SetKeyName(166, "print preview.gif");
            this.StatusImageList.Images.SetKeyName(167, "print.gif");
            this.StatusImageList.Images.SetKeyName(168, "Printer-3.gif");
            this.StatusImageList.Images.SetKeyName(169, "printer - style 2.gif");
            this.StatusImageList.Images.SetKeyName(170, "printer setup.gif");
            this.StatusImageList.Images.SetKeyName(171, "properties.gif");
            this.StatusImageList.Images.SetKeyName(172, "pushpin-2.gif");
            this.StatusImageList.Images.SetKeyName(173, "pushpin.gif");
            this.StatusImageList.Images.SetKeyName(174, "Quick Info.gif");
            this.StatusImageList.Images.SetKeyName(175, "Record.gif");
            this.StatusImageList.Images.SetKeyName(176, "Recycle Bin.gif");
            this.StatusImageList.Images.SetKeyName(177, "Red Square Button.gif");
            this.StatusImageList.Images.SetKeyName(178, "redo.gif");
            this.StatusImageList.Images.SetKeyName(179, "refresh.gif");
            this.StatusImageList.Images.SetKeyName(180, "refuse bin.gif");
            this.StatusImageList.Images.SetKeyName(181, "Rename.gif");
            this.StatusImageList.Images.SetKeyName(182, "repeat.gif");
            this.StatusImageList.Images.SetKeyName(183, "Ruler.gif");
            this.StatusImageList.Images.SetKeyName(184, "Save and Upload.gif");
            this.StatusImageList.Images.SetKeyName(185, "Save As HTML.gif");
            this.StatusImageList.Images.SetKeyName(186, "save.gif");
            this.StatusImageList.Images.SetKeyName(187, "saveall.gif");
            this.StatusImageList.Images.SetKeyName(188, "Screen.gif");
            this.StatusImageList.Images.SetKeyName(189, "search and replace.gif");
            this.StatusImageList.Images.SetKeyName(190, "search- style 2.gif");
            this.StatusImageList.Images.SetKeyName(191, "search.gif");
            this.StatusImageList.Images.SetKeyName(192, "Select All.gif");
            this.StatusImageList.Images.SetKeyName(193, "Select Color.gif");
            this.StatusImageList.Images.SetKeyName(194, "select colour- style 2.gif");
            this.StatusImageList.Images.SetKeyName(195, "send to back.gif");
            this.StatusImageList.Images.SetKeyName(196, "SendToBack.gif");
            this.StatusImageList.Images.SetKeyName(197, "settings.gif");
            this.StatusImageList.Images.SetKeyName(198, "sort asc.gif");
            this.StatusImageList.Images.SetKeyName(199, "sort desc.gif");
            this.StatusImageList.Images.SetKeyName(200, "spelling.gif");
            this.StatusImageList.Images.SetKeyName(201, "stamp.gif");
            this.StatusImageList.Images.SetKeyName(202, "stop-2.gif");
            this.StatusImageList.Images.SetKeyName(203, "stop.gif");
            this.StatusImageList.Images.SetKeyName(204, "strikeout.gif");
            this.StatusImageList.Images.SetKeyName(205, "sum.gif");
            this.StatusImageList.Images.SetKeyName(206, "Summary-2.gif");
            this.StatusImageList.Images.SetKeyName(207, "Summary.gif");
            this.StatusImageList.Images.SetKeyName(208, "thumbs up.gif");
            this.StatusImageList.Images.SetKeyName(209, "Tick.gif");
            this.StatusImageList.Images.SetKeyName(210, "Timeline.gif");
            this.StatusImageList.Images.SetKeyName(211, "Tips.gif");
            this.StatusImageList.Images.SetKeyName(212, "Treeview - Add.gif");
            this.StatusImageList.Images.SetKeyName(213, "Treeview - Delete.gif");
            this.StatusImageList.Images.SetKeyName(214, "Treeview - Edit.gif");
            this.StatusImageList.Images.SetKeyName(215, "Treeview.gif");
            this.StatusImageList.Images.SetKeyName(216, "Underline.gif");
            this.StatusImageList.Images.SetKeyName(217, "undo.gif");
            this.StatusImageList.Images.SetKeyName(218, "unlock.gif");
            this.StatusImageList.Images.SetKeyName(219, "up.gif");
            this.StatusImageList.Images.SetKeyName(220, "User Add.gif");
            this.StatusImageList.Images.SetKeyName(221, "User Delete.gif");
            this.StatusImageList.Images.SetKeyName(222, "User- Edit.gif");
            this.StatusImageList.Images.SetKeyName(223, "User.gif");
            this.StatusImageList.Images.SetKeyName(224, "Users.gif");
            this.StatusImageList.Images.SetKeyName(225, "Video Camera.gif");
            this.StatusImageList.Images.SetKeyName(226, "View Full Page-2.gif");
            this.StatusImageList.Images.SetKeyName(227, "View Page Width-2.gif");
            this.StatusImageList.Images.SetKeyName(228, "Views.gif");
            this.StatusImageList.Images.SetKeyName(229, "Volume-2.gif");
            this.StatusImageList.Images.SetKeyName(230, "Volume.gif");
            this.StatusImageList.Images.SetKeyName(231, "vw-dtls.gif");
            this.StatusImageList.Images.SetKeyName(232, "vw-list.gif");
            this.StatusImageList.Images.SetKeyName(233, "vw-lrgic.gif");
            this.StatusImageList.Images.SetKeyName(234, "vw-smlic.gif");
            this.StatusImageList.Images.SetKeyName(235, "Warning.gif");
            this.StatusImageList.Images.SetKeyName(236, "Window - Cascade.gif");
            this.StatusImageList.Images.SetKeyName(237, "Window Arrange All.gif");
            this.StatusImageList.Images.SetKeyName(238, "Window Next.gif");
            this.StatusImageList.Images.SetKeyName(239, "Window Previous.gif");
            this.StatusImageList.Images.SetKeyName(240, "Window Split.gif");
            this.StatusImageList.Images.SetKeyName(241, "Window Tile Vert.gif");
            this.StatusImageList.Images.SetKeyName(242, "Window Tile.gif");
            this.StatusImageList.Images.SetKeyName(243, "Window.gif");
            this.StatusImageList.Images.SetKeyName(244, "wizard.gif");
            this.StatusImageList.Images.SetKeyName(245, "Word Wrap-2.gif");
            this.StatusImageList.Images.SetKeyName(246, "Word Wrap.gif");
            this.StatusImageList.Images.SetKeyName(247, "Yellow Square Button.gif");
            this.StatusImageList.Images.SetKeyName(248, "zoom-2.gif");
            this.StatusImageList.Images.SetKeyName(249, "Zoom-3.gif");
            this.StatusImageList.Images.SetKeyName(250, "zoom in.gif");
            this.StatusImageList.Images.SetKeyName(251, "zoom out.gif");
            this.StatusImageList.Images.SetKeyName(252, "zoom.gif");
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.AccessibleDescription = null;
            this.toolStripButton1.AccessibleName = null;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.BackgroundImage = null;
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Name = "toolStripButton1";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.AccessibleDescription = null;
            this.toolStripButton2.AccessibleName = null;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.BackgroundImage = null;
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Name = "toolStripButton2";
            // 
            // ToolbarCommon
            // 
            this.ToolbarCommon.AccessibleDescription = null;
            this.ToolbarCommon.AccessibleName = null;
            resources.ApplyResources(this.ToolbarCommon, "ToolbarCommon");
            this.ToolbarCommon.BackgroundImage = null;
            this.ToolbarCommon.Font = null;
            this.ToolbarCommon.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolbarCommon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trackPlayerDropDownButton,
            this.trackPlayerSpeedComboBox,
            this.toolStripSeparator4,
            this.PrevPointToolStripButton,
            this.NextPointToolStripButton,
            this.toolStripSeparator1,
            this.OptionsToolStripButton,
            this.ClearRulerToolStripButton,
            this.toolStripSeparator6,
            this.toolStripLabelTrackWidth,
            this.ConfigurationTrackWidth,
            this.toolStripLabelTrackColor,
            this.ConfigurationTrackColor,
            this.toolStripSeparatorConfigurationTrack,
            this.SelectedPointInfo});
            this.ToolbarCommon.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.ToolbarCommon.Name = "ToolbarCommon";
            this.ToolbarCommon.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // trackPlayerDropDownButton
            // 
            this.trackPlayerDropDownButton.AccessibleDescription = null;
            this.trackPlayerDropDownButton.AccessibleName = null;
            resources.ApplyResources(this.trackPlayerDropDownButton, "trackPlayerDropDownButton");
            this.trackPlayerDropDownButton.BackgroundImage = null;
            this.trackPlayerDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startCurPosPlayTrackMenuItem,
            this.startPlayTrackMenuItem,
            this.stopPlayTrackMenuItem,
            this.toolStripMenuItem7,
            this.backDirectionPlayTrackMenuItem});
            this.trackPlayerDropDownButton.Image = global::PELMENIA.Properties.Resources.Movies_005;
            this.trackPlayerDropDownButton.Name = "trackPlayerDropDownButton";
            // 
            // startCurPosPlayTrackMenuItem
            // 
            this.startCurPosPlayTrackMenuItem.AccessibleDescription = null;
            this.startCurPosPlayTrackMenuItem.AccessibleName = null;
            resources.ApplyResources(this.startCurPosPlayTrackMenuItem, "startCurPosPlayTrackMenuItem");
            this.startCurPosPlayTrackMenuItem.BackgroundImage = null;
            this.startCurPosPlayTrackMenuItem.Name = "startCurPosPlayTrackMenuItem";
            this.startCurPosPlayTrackMenuItem.ShortcutKeyDisplayString = null;
            this.startCurPosPlayTrackMenuItem.Click += new System.EventHandler(this.startCurPosPlayTrackMenuItem_Click);
            // 
            // startPlayTrackMenuItem
            // 
            this.startPlayTrackMenuItem.AccessibleDescription = null;
            this.startPlayTrackMenuItem.AccessibleName = null;
            resources.ApplyResources(this.startPlayTrackMenuItem, "startPlayTrackMenuItem");
            this.startPlayTrackMenuItem.BackgroundImage = null;
            this.startPlayTrackMenuItem.Name = "startPlayTrackMenuItem";
            this.startPlayTrackMenuItem.ShortcutKeyDisplayString = null;
            this.startPlayTrackMenuItem.Click += new System.EventHandler(this.startPlayTrackMenuItem_Click);
            // 
            // stopPlayTrackMenuItem
            // 
            this.stopPlayTrackMenuItem.AccessibleDescription = null;
            this.stopPlayTrackMenuItem.AccessibleName = null;
            resources.ApplyResources(this.stopPlayTrackMenuItem, "stopPlayTrackMenuItem");
            this.stopPlayTrackMenuItem.BackgroundImage = null;
            this.stopPlayTrackMenuItem.Name = "stopPlayTrackMenuItem";
            this.stopPlayTrackMenuItem.ShortcutKeyDisplayString = null;
            this.stopPlayTrackMenuItem.Click += new System.EventHandler(this.stopPlayTrackMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.AccessibleDescription = null;
            this.toolStripMenuItem7.AccessibleName = null;
            resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            // 
            // backDirectionPlayTrackMenuItem
            // 
            this.backDirectionPlayTrackMenuItem.AccessibleDescription = null;
            this.backDirectionPlayTrackMenuItem.AccessibleName = null;
            resources.ApplyResources(this.backDirectionPlayTrackMenuItem, "backDirectionPlayTrackMenuItem");
            this.backDirectionPlayTrackMenuItem.BackgroundImage = null;
            this.backDirectionPlayTrackMenuItem.CheckOnClick = true;
            this.backDirectionPlayTrackMenuItem.Name = "backDirectionPlayTrackMenuItem";
            this.backDirectionPlayTrackMenuItem.ShortcutKeyDisplayString = null;
            this.backDirectionPlayTrackMenuItem.CheckedChanged += new System.EventHandler(this.backDirectionPlayTrackMenuItem_CheckedChanged);
            // 
            // trackPlayerSpeedComboBox
            // 
            this.trackPlayerSpeedComboBox.AccessibleDescription = null;
            this.trackPlayerSpeedComboBox.AccessibleName = null;
            resources.ApplyResources(this.trackPlayerSpeedComboBox, "trackPlayerSpeedComboBox");
            this.trackPlayerSpeedComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.trackPlayerSpeedComboBox.Items.AddRange(new object[] {
            resources.GetString("trackPlayerSpeedComboBox.Items"),
            resources.GetString("trackPlayerSpeedComboBox.Items1"),
            resources.GetString("trackPlayerSpeedComboBox.Items2"),
            resources.GetString("trackPlayerSpeedComboBox.Items3"),
            resources.GetString("trackPlayerSpeedComboBox.Items4"),
            resources.GetString("trackPlayerSpeedComboBox.Items5"),
            resources.GetString("trackPlayerSpeedComboBox.Items6"),
            resources.GetString("trackPlayerSpeedComboBox.Items7"),
            resources.GetString("trackPlayerSpeedComboBox.Items8"),
            resources.GetString("trackPlayerSpeedComboBox.Items9"),
            resources.GetString("trackPlayerSpeedComboBox.Items10"),
            resources.GetString("trackPlayerSpeedComboBox.Items11")});
            this.trackPlayerSpeedComboBox.Name = "trackPlayerSpeedComboBox";
            this.trackPlayerSpeedComboBox.SelectedIndexChanged += new System.EventHandler(this.trackPlayerSpeedComboBox_SelectedIndexChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.AccessibleDescription = null;
            this.toolStripSeparator4.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // PrevPointToolStripButton
            // 
            this.PrevPointToolStripButton.AccessibleDescription = null;
            this.PrevPointToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.PrevPointToolStripButton, "PrevPointToolStripButton");
            this.PrevPointToolStripButton.BackgroundImage = null;
            this.PrevPointToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PrevPointToolStripButton.Name = "PrevPointToolStripButton";
            this.PrevPointToolStripButton.Click += new System.EventHandler(this.PrevPointToolStripButton_Click);
            // 
            // NextPointToolStripButton
            // 
            this.NextPointToolStripButton.AccessibleDescription = null;
            this.NextPointToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.NextPointToolStripButton, "NextPointToolStripButton");
            this.NextPointToolStripButton.BackgroundImage = null;
            this.NextPointToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.NextPointToolStripButton.Name = "NextPointToolStripButton";
            this.NextPointToolStripButton.Click += new System.EventHandler(this.NextPointToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // OptionsToolStripButton
            // 
            this.OptionsToolStripButton.AccessibleDescription = null;
            this.OptionsToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.OptionsToolStripButton, "OptionsToolStripButton");
            this.OptionsToolStripButton.BackgroundImage = null;
            this.OptionsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.OptionsToolStripButton.Image = global::PELMENIA.Properties.Resources.customize16x16;
            this.OptionsToolStripButton.Name = "OptionsToolStripButton";
            this.OptionsToolStripButton.Click += new System.EventHandler(this.OptionsToolStripMenuItem_Click);
            // 
            // ClearRulerToolStripButton
            // 
            this.ClearRulerToolStripButton.AccessibleDescription = null;
            this.ClearRulerToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.ClearRulerToolStripButton, "ClearRulerToolStripButton");
            this.ClearRulerToolStripButton.BackgroundImage = null;
            this.ClearRulerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ClearRulerToolStripButton.Name = "ClearRulerToolStripButton";
            this.ClearRulerToolStripButton.Click += new System.EventHandler(this.ClearRulerToolStripButton_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.AccessibleDescription = null;
            this.toolStripSeparator6.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // toolStripLabelTrackWidth
            // 
            this.toolStripLabelTrackWidth.AccessibleDescription = null;
            this.toolStripLabelTrackWidth.AccessibleName = null;
            resources.ApplyResources(this.toolStripLabelTrackWidth, "toolStripLabelTrackWidth");
            this.toolStripLabelTrackWidth.BackgroundImage = null;
            this.toolStripLabelTrackWidth.Name = "toolStripLabelTrackWidth";
            // 
            // ConfigurationTrackWidth
            // 
            this.ConfigurationTrackWidth.AccessibleDescription = null;
            this.ConfigurationTrackWidth.AccessibleName = null;
            resources.ApplyResources(this.ConfigurationTrackWidth, "ConfigurationTrackWidth");
            this.ConfigurationTrackWidth.Name = "ConfigurationTrackWidth";
            this.ConfigurationTrackWidth.Leave += new System.EventHandler(this.ConfigurationTrackWidth_Leave);
            this.ConfigurationTrackWidth.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConfigurationTrackWidth_KeyDown);
            // 
            // toolStripLabelTrackColor
            // 
            this.toolStripLabelTrackColor.AccessibleDescription = null;
            this.toolStripLabelTrackColor.AccessibleName = null;
            resources.ApplyResources(this.toolStripLabelTrackColor, "toolStripLabelTrackColor");
            this.toolStripLabelTrackColor.BackgroundImage = null;
            this.toolStripLabelTrackColor.Name = "toolStripLabelTrackColor";
            // 
            // ConfigurationTrackColor
            // 
            this.ConfigurationTrackColor.AccessibleDescription = null;
            this.ConfigurationTrackColor.AccessibleName = null;
            resources.ApplyResources(this.ConfigurationTrackColor, "ConfigurationTrackColor");
            this.ConfigurationTrackColor.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ConfigurationTrackColor.BackgroundImage = null;
            this.ConfigurationTrackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            this.ConfigurationTrackColor.Name = "ConfigurationTrackColor";
            this.ConfigurationTrackColor.Click += new System.EventHandler(this.ConfigurationTrackColor_Click);
            // 
            // toolStripSeparatorConfigurationTrack
            // 
            this.toolStripSeparatorConfigurationTrack.AccessibleDescription = null;
            this.toolStripSeparatorConfigurationTrack.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparatorConfigurationTrack, "toolStripSeparatorConfigurationTrack");
            this.toolStripSeparatorConfigurationTrack.Name = "toolStripSeparatorConfigurationTrack";
            // 
            // SelectedPointInfo
            // 
            this.SelectedPointInfo.AccessibleDescription = null;
            this.SelectedPointInfo.AccessibleName = null;
            resources.ApplyResources(this.SelectedPointInfo, "SelectedPointInfo");
            this.SelectedPointInfo.BackColor = System.Drawing.SystemColors.Control;
            this.SelectedPointInfo.Name = "SelectedPointInfo";
            this.SelectedPointInfo.ReadOnly = true;
            this.SelectedPointInfo.Leave += new System.EventHandler(this.SelectedPointInfo_Leave);
            this.SelectedPointInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectedPointInfo_KeyDown);
            this.SelectedPointInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.SelectedPointInfo_Paint);
            this.SelectedPointInfo.TextBox.DoubleClick += new System.EventHandler(this.SelectedPointInfo_DoubleClick);
            // 
            // ur02Multilist
            // 
            this.ur02Multilist.AccessibleDescription = null;
            this.ur02Multilist.AccessibleName = null;
            resources.ApplyResources(this.ur02Multilist, "ur02Multilist");
            this.ur02Multilist.BackColorOne = System.Drawing.Color.Honeydew;
            this.ur02Multilist.BackColorTwo = System.Drawing.Color.PapayaWhip;
            this.ur02Multilist.BackgroundImage = null;
            this.ur02Multilist.ContextMenuStrip = this.UR02ContextMenu;
            this.ur02Multilist.DefaultTextColor = System.Drawing.SystemColors.WindowText;
            this.ur02Multilist.DescriptionLinesIndent = 10;
            this.ur02Multilist.Font = null;
            this.ur02Multilist.HorizontalExtent = 1000;
            this.ur02Multilist.ItemFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ur02Multilist.ItemHeight = 16;
            this.ur02Multilist.ItemsDescriptionsVisible = true;
            this.ur02Multilist.ItemTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.ur02Multilist.Name = "ur02Multilist";
            this.ur02Multilist.SelectedIndex = -1;
            this.ur02Multilist.SelectedItemBackColor = System.Drawing.Color.Gray;
            this.ur02Multilist.SelectedMarkerColor = System.Drawing.Color.Red;
            this.ur02Multilist.SelectedTextColor = System.Drawing.Color.White;
            this.ur02Multilist.on_mouse_up += new System.Windows.Forms.MouseEventHandler(this.ur02multilist_on_mouse_up);
            // 
            // ur03Multilist
            // 
            this.ur03Multilist.AccessibleDescription = null;
            this.ur03Multilist.AccessibleName = null;
            resources.ApplyResources(this.ur03Multilist, "ur03Multilist");
            this.ur03Multilist.BackColorOne = System.Drawing.Color.Honeydew;
            this.ur03Multilist.BackColorTwo = System.Drawing.Color.PapayaWhip;
            this.ur03Multilist.BackgroundImage = null;
            this.ur03Multilist.ContextMenuStrip = this.UR03ContextMenu;
            this.ur03Multilist.DefaultTextColor = System.Drawing.SystemColors.WindowText;
            this.ur03Multilist.DescriptionLinesIndent = 10;
            this.ur03Multilist.Font = null;
            this.ur03Multilist.HorizontalExtent = 1000;
            this.ur03Multilist.ItemFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ur03Multilist.ItemHeight = 16;
            this.ur03Multilist.ItemsDescriptionsVisible = true;
            this.ur03Multilist.ItemTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.ur03Multilist.Name = "ur03Multilist";
            this.ur03Multilist.SelectedIndex = -1;
            this.ur03Multilist.SelectedItemBackColor = System.Drawing.Color.Gray;
            this.ur03Multilist.SelectedMarkerColor = System.Drawing.Color.Red;
            this.ur03Multilist.SelectedTextColor = System.Drawing.Color.White;
            this.ur03Multilist.on_mouse_up += new System.Windows.Forms.MouseEventHandler(this.ur03multilist_on_mouse_up);
            // 
            // ur03tracking_multilist
            // 
            this.ur03tracking_multilist.AccessibleDescription = null;
            this.ur03tracking_multilist.AccessibleName = null;
            resources.ApplyResources(this.ur03tracking_multilist, "ur03tracking_multilist");
            this.ur03tracking_multilist.BackColorOne = System.Drawing.Color.Honeydew;
            this.ur03tracking_multilist.BackColorTwo = System.Drawing.Color.PapayaWhip;
            this.ur03tracking_multilist.BackgroundImage = null;
            this.ur03tracking_multilist.ContextMenuStrip = this.UR03TrackingMenu;
            this.ur03tracking_multilist.DefaultTextColor = System.Drawing.SystemColors.WindowText;
            this.ur03tracking_multilist.DescriptionLinesIndent = 10;
            this.ur03tracking_multilist.Font = null;
            this.ur03tracking_multilist.HorizontalExtent = 1000;
            this.ur03tracking_multilist.ItemFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ur03tracking_multilist.ItemHeight = 16;
            this.ur03tracking_multilist.ItemsDescriptionsVisible = false;
            this.ur03tracking_multilist.ItemTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.ur03tracking_multilist.Name = "ur03tracking_multilist";
            this.ur03tracking_multilist.SelectedIndex = -1;
            this.ur03tracking_multilist.SelectedItemBackColor = System.Drawing.Color.Gray;
            this.ur03tracking_multilist.SelectedMarkerColor = System.Drawing.Color.Red;
            this.ur03tracking_multilist.SelectedTextColor = System.Drawing.Color.White;
            this.ur03tracking_multilist.on_select += new Multilist.on_select_event_handler(this.ur03tracking_multilist_on_select);
            // 
            // MainForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.VSplitContainer);
            this.Controls.Add(this.MainStatusStrip);
            this.Controls.Add(this.ToolbarCommon);
            this.Controls.Add(this.MainMenu);
            this.DoubleBuffered = true;
            this.Font = null;
            this.Icon = null;
            this.KeyPreview = true;
            this.MainMenuStrip = this.MainMenu;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.VSplitContainer.Panel1.ResumeLayout(false);
            this.VSplitContainer.Panel2.ResumeLayout(false);
            this.VSplitContainer.ResumeLayout(false);
            this.MainTabControl.ResumeLayout(false);
            this.PELMENIA02TabPage.ResumeLayout(false);
            this.UR02ContextMenu.ResumeLayout(false);
            this.ur02DisplayDuringRoute.ResumeLayout(false);
            this.ur02DisplayDuringRoute.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ur02ShowDisplayDuringRoute)).EndInit();
            this.UR02NavButtonsPanel.ResumeLayout(false);
            this.TS4.ResumeLayout(false);
            this.TS4.PerformLayout();
            this.PELMENIA03TabPage.ResumeLayout(false);
            this.ur03DisplayDuringRoute.ResumeLayout(false);
            this.ur03DisplayDuringRoute.PerformLayout();
            this.UR03NavButtonsPanel.ResumeLayout(false);
            this.TS1.ResumeLayout(false);
            this.TS1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ur03ShowDisplayDuringRoute)).EndInit();
            this.UR03ContextMenu.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.editedZonePanel.ResumeLayout(false);
            this.editedZonePanel.PerformLayout();
            this.Row0Panel.ResumeLayout(false);
            this.Row1Panel.ResumeLayout(false);
            this.zoneListContextMenu.ResumeLayout(false);
            this.HSplitContainer.Panel1.ResumeLayout(false);
            this.HSplitContainer.Panel2.ResumeLayout(false);
            this.HSplitContainer.ResumeLayout(false);
            this.UR03TrackingPanel.ResumeLayout(false);
            this.UR03TrackingMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MapPictureBox)).EndInit();
            this.MainStatusStrip.ResumeLayout(false);
            this.MainStatusStrip.PerformLayout();
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.ToolbarCommon.ResumeLayout(false);
            this.ToolbarCommon.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer VSplitContainer;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.TabPage PELMENIA02TabPage;
        private System.Windows.Forms.TreeView ur02Tree;
        private System.Windows.Forms.ContextMenuStrip UR02ContextMenu;
        private System.Windows.Forms.ToolStripMenuItem UR02ShowTrackMenuItem;
        private System.Windows.Forms.ToolStripMenuItem UR02ShowTrackReportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem UR02DeleteMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem UR02PropertiesMenuItem;
        private System.Windows.Forms.GroupBox ur02DisplayDuringRoute;
        private System.Windows.Forms.PictureBox ur02ShowDisplayDuringRoute;
        private System.Windows.Forms.Panel UR02NavButtonsPanel;
        private System.Windows.Forms.ToolStrip TS4;
        private System.Windows.Forms.ToolStripButton PELMENIA02LastDayToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton PELMENIA02NextDayToolStripButton;
        private System.Windows.Forms.ToolStripButton PELMENIA02NextHourToolStripButton;
        private System.Windows.Forms.ToolStripButton PELMENIA02PrevHourToolStripButton;
        private System.Windows.Forms.ToolStripButton PELMENIA02PrevDayToolStripButton;
        private System.Windows.Forms.DateTimePicker PELMENIA02TrackEndTime;
        private System.Windows.Forms.DateTimePicker PELMENIA02TrackBeginTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage PELMENIA03TabPage;
        private System.Windows.Forms.TreeView ur03Tree;
        private System.Windows.Forms.GroupBox ur03DisplayDuringRoute;
        private System.Windows.Forms.Panel UR03NavButtonsPanel;
        private System.Windows.Forms.ToolStrip TS1;
        private System.Windows.Forms.ToolStripButton PELMENIA03LastDayToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripButton PELMENIA03NextDayToolStripButton;
        private System.Windows.Forms.ToolStripButton PELMENIA03NextHourToolStripButton;
        private System.Windows.Forms.ToolStripButton PELMENIA03PrevHourToolStripButton;
        private System.Windows.Forms.ToolStripButton PELMENIA03PrevDayToolStripButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox ur03ShowDisplayDuringRoute;
        internal System.Windows.Forms.DateTimePicker PELMENIA03TrackEndTime;
        internal System.Windows.Forms.DateTimePicker PELMENIA03TrackBeginTime;
        private System.Windows.Forms.ContextMenuStrip UR03ContextMenu;
        private System.Windows.Forms.ToolStripMenuItem UR03ShowTrackMenuItem;
        private System.Windows.Forms.ToolStripMenuItem UR03ShowTrackReportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem UR03DeleteMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem UR03TrackingModeMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem UR03PropertiesMenuItem;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TableLayoutPanel editedZonePanel;
        private System.Windows.Forms.TableLayoutPanel Row0Panel;
        private System.Windows.Forms.Button clearEditedZoneButton;
        private System.Windows.Forms.Button endZoneEditButton;
        private System.Windows.Forms.TableLayoutPanel Row1Panel;
        private System.Windows.Forms.Button DeletePointZoneEditButton;
        private System.Windows.Forms.Button AddNewPointZoneEditButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ListView zoneListView;
        private System.Windows.Forms.ContextMenuStrip zoneListContextMenu;
        private System.Windows.Forms.ToolStripMenuItem EditZoneMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AddZoneListMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DeleteZoneMenuItem;
        private System.Windows.Forms.SplitContainer HSplitContainer;
        internal System.Windows.Forms.Panel UR03TrackingPanel;
        private System.Windows.Forms.ContextMenuStrip UR03TrackingMenu;
        private System.Windows.Forms.ToolStripMenuItem UR03StopTrakingMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem UR03TrackingOverDevice;
        private System.Windows.Forms.ToolStripMenuItem UR03RefreshingValueParam;
        internal System.Windows.Forms.ToolStripMenuItem UR03ShowingInfoNearDevice;
        private System.Windows.Forms.Label UR03TrackingPanelTitle;
        internal System.Windows.Forms.PictureBox MapPictureBox;
        private System.Windows.Forms.ListView SelectedPointListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.StatusStrip MainStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel MainStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel CoordStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar WorkProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel trackPointsInfo;
        private System.Windows.Forms.MenuStrip MainMenu;
        private System.Windows.Forms.ToolStripMenuItem FileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SearchNewUR02DevicesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SearchLostUR02DevicesMenuItem;
        private System.Windows.Forms.ToolStripSeparator SearchElementsSeparatorMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ImportAndExport;
        private System.Windows.Forms.ToolStripMenuItem ShowCSVTrackMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ExportTrackToCSVMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem ImportZonesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ExportZonesMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem LoadMapFromInternet;
        private System.Windows.Forms.ToolStripMenuItem ExitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ViewDeviceAndZone;
        private System.Windows.Forms.ToolStripMenuItem ViewDevicesUR02;
        private System.Windows.Forms.ToolStripMenuItem ToolbarCommonMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ConfigurateTrackToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ViewParametersTrack;
        private System.Windows.Forms.ToolStripMenuItem ViewStatusBar;
        private System.Windows.Forms.ToolStripMenuItem ViewReset;
        private System.Windows.Forms.ToolStripMenuItem ServiceMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ClearRulerMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CoordFmtMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DegMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DegMinMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DegMinSecMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem SaveCurrentMapToFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ReloadMapToCacheMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem GenerateReportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editFuelCalTableMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem OptionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CheckUpdatesMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem SelectedPointInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AboutMenuItem;
        private System.Windows.Forms.ImageList StatusImageList;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStrip ToolbarCommon;
        private System.Windows.Forms.ToolStripDropDownButton trackPlayerDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem startCurPosPlayTrackMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startPlayTrackMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopPlayTrackMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem backDirectionPlayTrackMenuItem;
        private System.Windows.Forms.ToolStripComboBox trackPlayerSpeedComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton PrevPointToolStripButton;
        private System.Windows.Forms.ToolStripButton NextPointToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton OptionsToolStripButton;
        private System.Windows.Forms.ToolStripButton ClearRulerToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripLabel toolStripLabelTrackWidth;
        private System.Windows.Forms.ToolStripTextBox ConfigurationTrackWidth;
        private System.Windows.Forms.ToolStripLabel toolStripLabelTrackColor;
        private System.Windows.Forms.ToolStripButton ConfigurationTrackColor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorConfigurationTrack;
        private System.Windows.Forms.ToolStripTextBox SelectedPointInfo;
        internal Multilist ur02Multilist;
        internal Multilist ur03Multilist;
        internal Multilist ur03tracking_multilist;
    }
}
