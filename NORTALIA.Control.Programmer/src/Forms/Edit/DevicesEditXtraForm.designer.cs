namespace NORTALIA.Control.Programmer.Forms.Edit
{
	partial class DevicesEditXtraForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DevicesEditXtraForm));
			this.devToolsLayoutControl = new DevExpress.XtraLayout.LayoutControl();
			this.stsGridControl = new DevExpress.XtraGrid.GridControl();
			this.devicesDataSet = new NORTALIA.Control.Data.DevicesDataSet();
			this.stsLayoutView = new DevExpress.XtraGrid.Views.Layout.LayoutView();
			this.colID1 = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.layoutViewField_colID1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.colDeviceID = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.layoutViewField_colDeviceID = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.colName1 = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.layoutViewField_colName1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.colStepAngle = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.stepAngleRepositoryItemSpinEdit = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.layoutViewField_colStepAngle = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.colMinAngle = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.angleRepositoryItemSpinEdit = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.layoutViewField_colMinAngle = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.colMaxAngle = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.layoutViewField_colMaxAngle = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
			this.stsToolsPanel = new System.Windows.Forms.Panel();
			this.stsStandaloneBarDockControl = new DevExpress.XtraBars.StandaloneBarDockControl();
			this.devToolsPanel = new System.Windows.Forms.Panel();
			this.devToolsStandaloneBarDockControl = new DevExpress.XtraBars.StandaloneBarDockControl();
			this.devsGridControl = new DevExpress.XtraGrid.GridControl();
			this.devicesGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colID = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colAddress = new DevExpress.XtraGrid.Columns.GridColumn();
			this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.devGridLayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
			this.splitterItem1 = new DevExpress.XtraLayout.SplitterItem();
			this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.devToolsBar = new DevExpress.XtraBars.Bar();
			this.devsNewBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.devsEditBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.devsDeleteBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.stepperToolsBar = new DevExpress.XtraBars.Bar();
			this.stsNewBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.stsEditBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.stsDeleteBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(this.devToolsLayoutControl)).BeginInit();
			this.devToolsLayoutControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.stsGridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.devicesDataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stsLayoutView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colID1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colDeviceID)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colName1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stepAngleRepositoryItemSpinEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colStepAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.angleRepositoryItemSpinEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colMinAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colMaxAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
			this.stsToolsPanel.SuspendLayout();
			this.devToolsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.devsGridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.devicesGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.devGridLayoutControlItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			this.SuspendLayout();
			// 
			// devToolsLayoutControl
			// 
			this.devToolsLayoutControl.Controls.Add(this.stsGridControl);
			this.devToolsLayoutControl.Controls.Add(this.stsToolsPanel);
			this.devToolsLayoutControl.Controls.Add(this.devToolsPanel);
			this.devToolsLayoutControl.Controls.Add(this.devsGridControl);
			this.devToolsLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.devToolsLayoutControl.Location = new System.Drawing.Point(0, 0);
			this.devToolsLayoutControl.Name = "devToolsLayoutControl";
			this.devToolsLayoutControl.Root = this.layoutControlGroup1;
			this.devToolsLayoutControl.Size = new System.Drawing.Size(882, 618);
			this.devToolsLayoutControl.TabIndex = 0;
			// 
			// stsGridControl
			// 
			this.stsGridControl.DataMember = "Steppers";
			this.stsGridControl.DataSource = this.devicesDataSet;
			this.stsGridControl.Location = new System.Drawing.Point(486, 66);
			this.stsGridControl.MainView = this.stsLayoutView;
			this.stsGridControl.Name = "stsGridControl";
			this.stsGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.stepAngleRepositoryItemSpinEdit,
            this.angleRepositoryItemSpinEdit});
			this.stsGridControl.Size = new System.Drawing.Size(390, 546);
			this.stsGridControl.TabIndex = 5;
			this.stsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.stsLayoutView});
			// 
			// devicesDataSet
			// 
			this.devicesDataSet.DataSetName = "DevicesDataSet";
			this.devicesDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// stsLayoutView
			// 
			this.stsLayoutView.ActiveFilterEnabled = false;
			this.stsLayoutView.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.colID1,
            this.colDeviceID,
            this.colName1,
            this.colStepAngle,
            this.colMinAngle,
            this.colMaxAngle});
			this.stsLayoutView.GridControl = this.stsGridControl;
			this.stsLayoutView.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_colID1,
            this.layoutViewField_colDeviceID});
			this.stsLayoutView.Name = "stsLayoutView";
			this.stsLayoutView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
			this.stsLayoutView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
			this.stsLayoutView.OptionsCustomization.AllowFilter = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupCardCaptions = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupCardIndents = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupCards = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupFields = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupHiddenItems = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupLayout = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupLayoutTreeView = false;
			this.stsLayoutView.OptionsCustomization.ShowGroupView = false;
			this.stsLayoutView.OptionsFilter.AllowColumnMRUFilterList = false;
			this.stsLayoutView.OptionsFilter.AllowFilterEditor = false;
			this.stsLayoutView.OptionsFilter.AllowMRUFilterList = false;
			this.stsLayoutView.OptionsHeaderPanel.EnableCarouselModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.EnableColumnModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.EnableCustomizeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.EnableMultiColumnModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.EnableMultiRowModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.EnablePanButton = false;
			this.stsLayoutView.OptionsHeaderPanel.EnableRowModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.EnableSingleModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowCarouselModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowColumnModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowCustomizeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowMultiColumnModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowMultiRowModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowPanButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowRowModeButton = false;
			this.stsLayoutView.OptionsHeaderPanel.ShowSingleModeButton = false;
			this.stsLayoutView.OptionsMultiRecordMode.StretchCardToViewWidth = true;
			this.stsLayoutView.OptionsSingleRecordMode.CardAlignment = DevExpress.XtraGrid.Views.Layout.CardsAlignment.Near;
			this.stsLayoutView.OptionsSingleRecordMode.StretchCardToViewWidth = true;
			this.stsLayoutView.OptionsView.CardArrangeRule = DevExpress.XtraGrid.Views.Layout.LayoutCardArrangeRule.AllowPartialCards;
			this.stsLayoutView.OptionsView.ContentAlignment = System.Drawing.ContentAlignment.TopLeft;
			this.stsLayoutView.OptionsView.ShowHeaderPanel = false;
			this.stsLayoutView.OptionsView.ViewMode = DevExpress.XtraGrid.Views.Layout.LayoutViewMode.Column;
			this.stsLayoutView.TemplateCard = this.layoutViewCard1;
			this.stsLayoutView.HiddenEditor += new System.EventHandler(this.stsLayoutView_HiddenEditor);
			this.stsLayoutView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.stsLayoutView_FocusedRowChanged);
			// 
			// colID1
			// 
			this.colID1.FieldName = "ID";
			this.colID1.LayoutViewField = this.layoutViewField_colID1;
			this.colID1.Name = "colID1";
			// 
			// layoutViewField_colID1
			// 
			this.layoutViewField_colID1.EditorPreferredWidth = 139;
			this.layoutViewField_colID1.Location = new System.Drawing.Point(0, 0);
			this.layoutViewField_colID1.Name = "layoutViewField_colID1";
			this.layoutViewField_colID1.Size = new System.Drawing.Size(203, 20);
			this.layoutViewField_colID1.TextSize = new System.Drawing.Size(56, 20);
			this.layoutViewField_colID1.TextToControlDistance = 5;
			// 
			// colDeviceID
			// 
			this.colDeviceID.FieldName = "DeviceID";
			this.colDeviceID.LayoutViewField = this.layoutViewField_colDeviceID;
			this.colDeviceID.Name = "colDeviceID";
			// 
			// layoutViewField_colDeviceID
			// 
			this.layoutViewField_colDeviceID.EditorPreferredWidth = 139;
			this.layoutViewField_colDeviceID.Location = new System.Drawing.Point(0, 0);
			this.layoutViewField_colDeviceID.Name = "layoutViewField_colDeviceID";
			this.layoutViewField_colDeviceID.Size = new System.Drawing.Size(203, 40);
			this.layoutViewField_colDeviceID.TextSize = new System.Drawing.Size(56, 20);
			this.layoutViewField_colDeviceID.TextToControlDistance = 5;
			// 
			// colName1
			// 
			this.colName1.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.colName1.AppearanceCell.Options.UseFont = true;
			this.colName1.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.colName1.AppearanceHeader.Options.UseFont = true;
			this.colName1.FieldName = "Name";
			this.colName1.LayoutViewField = this.layoutViewField_colName1;
			this.colName1.Name = "colName1";
			// 
			// layoutViewField_colName1
			// 
			this.layoutViewField_colName1.EditorPreferredWidth = 139;
			this.layoutViewField_colName1.Location = new System.Drawing.Point(0, 0);
			this.layoutViewField_colName1.Name = "layoutViewField_colName1";
			this.layoutViewField_colName1.Size = new System.Drawing.Size(202, 20);
			this.layoutViewField_colName1.TextSize = new System.Drawing.Size(56, 13);
			// 
			// colStepAngle
			// 
			this.colStepAngle.ColumnEdit = this.stepAngleRepositoryItemSpinEdit;
			this.colStepAngle.FieldName = "StepAngle";
			this.colStepAngle.LayoutViewField = this.layoutViewField_colStepAngle;
			this.colStepAngle.Name = "colStepAngle";
			// 
			// stepAngleRepositoryItemSpinEdit
			// 
			this.stepAngleRepositoryItemSpinEdit.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			this.stepAngleRepositoryItemSpinEdit.AutoHeight = false;
			this.stepAngleRepositoryItemSpinEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.stepAngleRepositoryItemSpinEdit.DisplayFormat.FormatString = "n3";
			this.stepAngleRepositoryItemSpinEdit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.stepAngleRepositoryItemSpinEdit.EditFormat.FormatString = "n3";
			this.stepAngleRepositoryItemSpinEdit.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.stepAngleRepositoryItemSpinEdit.MaxValue = new decimal(new int[] {
            360,
            0,
            0,
            0});
			this.stepAngleRepositoryItemSpinEdit.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.stepAngleRepositoryItemSpinEdit.Name = "stepAngleRepositoryItemSpinEdit";
			// 
			// layoutViewField_colStepAngle
			// 
			this.layoutViewField_colStepAngle.EditorPreferredWidth = 139;
			this.layoutViewField_colStepAngle.Location = new System.Drawing.Point(0, 20);
			this.layoutViewField_colStepAngle.Name = "layoutViewField_colStepAngle";
			this.layoutViewField_colStepAngle.Size = new System.Drawing.Size(202, 20);
			this.layoutViewField_colStepAngle.TextSize = new System.Drawing.Size(56, 13);
			// 
			// colMinAngle
			// 
			this.colMinAngle.ColumnEdit = this.angleRepositoryItemSpinEdit;
			this.colMinAngle.FieldName = "MinAngle";
			this.colMinAngle.LayoutViewField = this.layoutViewField_colMinAngle;
			this.colMinAngle.Name = "colMinAngle";
			// 
			// angleRepositoryItemSpinEdit
			// 
			this.angleRepositoryItemSpinEdit.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
			this.angleRepositoryItemSpinEdit.AutoHeight = false;
			this.angleRepositoryItemSpinEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.angleRepositoryItemSpinEdit.IsFloatValue = false;
			this.angleRepositoryItemSpinEdit.Mask.EditMask = "N00";
			this.angleRepositoryItemSpinEdit.MaxValue = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
			this.angleRepositoryItemSpinEdit.Name = "angleRepositoryItemSpinEdit";
			// 
			// layoutViewField_colMinAngle
			// 
			this.layoutViewField_colMinAngle.EditorPreferredWidth = 139;
			this.layoutViewField_colMinAngle.Location = new System.Drawing.Point(0, 40);
			this.layoutViewField_colMinAngle.Name = "layoutViewField_colMinAngle";
			this.layoutViewField_colMinAngle.Size = new System.Drawing.Size(202, 20);
			this.layoutViewField_colMinAngle.TextSize = new System.Drawing.Size(56, 13);
			// 
			// colMaxAngle
			// 
			this.colMaxAngle.ColumnEdit = this.angleRepositoryItemSpinEdit;
			this.colMaxAngle.FieldName = "MaxAngle";
			this.colMaxAngle.LayoutViewField = this.layoutViewField_colMaxAngle;
			this.colMaxAngle.Name = "colMaxAngle";
			// 
			// layoutViewField_colMaxAngle
			// 
			this.layoutViewField_colMaxAngle.EditorPreferredWidth = 139;
			this.layoutViewField_colMaxAngle.Location = new System.Drawing.Point(0, 60);
			this.layoutViewField_colMaxAngle.Name = "layoutViewField_colMaxAngle";
			this.layoutViewField_colMaxAngle.Size = new System.Drawing.Size(202, 20);
			this.layoutViewField_colMaxAngle.TextSize = new System.Drawing.Size(56, 13);
			// 
			// layoutViewCard1
			// 
			this.layoutViewCard1.ExpandButtonLocation = DevExpress.Utils.GroupElementLocation.AfterText;
			this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_colName1,
            this.layoutViewField_colStepAngle,
            this.layoutViewField_colMinAngle,
            this.layoutViewField_colMaxAngle});
			this.layoutViewCard1.Name = "layoutViewCard1";
			// 
			// stsToolsPanel
			// 
			this.stsToolsPanel.Controls.Add(this.stsStandaloneBarDockControl);
			this.stsToolsPanel.Location = new System.Drawing.Point(486, 6);
			this.stsToolsPanel.Name = "stsToolsPanel";
			this.stsToolsPanel.Size = new System.Drawing.Size(390, 40);
			this.stsToolsPanel.TabIndex = 7;
			// 
			// stsStandaloneBarDockControl
			// 
			this.stsStandaloneBarDockControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.stsStandaloneBarDockControl.Location = new System.Drawing.Point(0, 0);
			this.stsStandaloneBarDockControl.Name = "stsStandaloneBarDockControl";
			this.stsStandaloneBarDockControl.Size = new System.Drawing.Size(390, 40);
			this.stsStandaloneBarDockControl.Text = "standaloneBarDockControl2";
			// 
			// devToolsPanel
			// 
			this.devToolsPanel.Controls.Add(this.devToolsStandaloneBarDockControl);
			this.devToolsPanel.Location = new System.Drawing.Point(6, 6);
			this.devToolsPanel.Name = "devToolsPanel";
			this.devToolsPanel.Size = new System.Drawing.Size(470, 40);
			this.devToolsPanel.TabIndex = 6;
			// 
			// devToolsStandaloneBarDockControl
			// 
			this.devToolsStandaloneBarDockControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.devToolsStandaloneBarDockControl.Location = new System.Drawing.Point(0, 0);
			this.devToolsStandaloneBarDockControl.Name = "devToolsStandaloneBarDockControl";
			this.devToolsStandaloneBarDockControl.Size = new System.Drawing.Size(470, 40);
			this.devToolsStandaloneBarDockControl.Text = "standaloneBarDockControl1";
			// 
			// devsGridControl
			// 
			this.devsGridControl.DataMember = "Devices";
			this.devsGridControl.DataSource = this.devicesDataSet;
			this.devsGridControl.Location = new System.Drawing.Point(6, 66);
			this.devsGridControl.MainView = this.devicesGridView;
			this.devsGridControl.Name = "devsGridControl";
			this.devsGridControl.Size = new System.Drawing.Size(470, 546);
			this.devsGridControl.TabIndex = 4;
			this.devsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.devicesGridView});
			// 
			// devicesGridView
			// 
			this.devicesGridView.ActiveFilterEnabled = false;
			this.devicesGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colID,
            this.colName,
            this.colAddress});
			this.devicesGridView.GridControl = this.devsGridControl;
			this.devicesGridView.Name = "devicesGridView";
			this.devicesGridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
			this.devicesGridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
			this.devicesGridView.OptionsCustomization.AllowColumnMoving = false;
			this.devicesGridView.OptionsCustomization.AllowFilter = false;
			this.devicesGridView.OptionsCustomization.AllowGroup = false;
			this.devicesGridView.OptionsCustomization.AllowQuickHideColumns = false;
			this.devicesGridView.OptionsDetail.EnableMasterViewMode = false;
			this.devicesGridView.OptionsFilter.AllowColumnMRUFilterList = false;
			this.devicesGridView.OptionsFilter.AllowFilterEditor = false;
			this.devicesGridView.OptionsFilter.AllowMRUFilterList = false;
			this.devicesGridView.OptionsView.ShowDetailButtons = false;
			this.devicesGridView.OptionsView.ShowGroupExpandCollapseButtons = false;
			this.devicesGridView.OptionsView.ShowGroupPanel = false;
			this.devicesGridView.HiddenEditor += new System.EventHandler(this.devicesGridView_HiddenEditor);
			this.devicesGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.devicesGridView_FocusedRowChanged);
			// 
			// colID
			// 
			this.colID.FieldName = "ID";
			this.colID.Name = "colID";
			// 
			// colName
			// 
			this.colName.FieldName = "Name";
			this.colName.Name = "colName";
			this.colName.Visible = true;
			this.colName.VisibleIndex = 0;
			// 
			// colAddress
			// 
			this.colAddress.FieldName = "Address";
			this.colAddress.Name = "colAddress";
			this.colAddress.Visible = true;
			this.colAddress.VisibleIndex = 1;
			// 
			// layoutControlGroup1
			// 
			this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
			this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			this.layoutControlGroup1.GroupBordersVisible = false;
			this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.devGridLayoutControlItem,
            this.splitterItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.layoutControlItem4});
			this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup1.Name = "Root";
			this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.layoutControlGroup1.Size = new System.Drawing.Size(882, 618);
			this.layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.layoutControlGroup1.Text = "Root";
			this.layoutControlGroup1.TextVisible = false;
			// 
			// devGridLayoutControlItem
			// 
			this.devGridLayoutControlItem.Control = this.devsGridControl;
			this.devGridLayoutControlItem.CustomizationFormText = "Devices";
			this.devGridLayoutControlItem.Location = new System.Drawing.Point(0, 44);
			this.devGridLayoutControlItem.MinSize = new System.Drawing.Size(104, 40);
			this.devGridLayoutControlItem.Name = "devGridLayoutControlItem";
			this.devGridLayoutControlItem.Size = new System.Drawing.Size(474, 566);
			this.devGridLayoutControlItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.devGridLayoutControlItem.Text = "Devices";
			this.devGridLayoutControlItem.TextLocation = DevExpress.Utils.Locations.Top;
			this.devGridLayoutControlItem.TextSize = new System.Drawing.Size(43, 13);
			// 
			// splitterItem1
			// 
			this.splitterItem1.AllowHotTrack = true;
			this.splitterItem1.CustomizationFormText = "splitterItem1";
			this.splitterItem1.Location = new System.Drawing.Point(474, 0);
			this.splitterItem1.Name = "splitterItem1";
			this.splitterItem1.Size = new System.Drawing.Size(6, 610);
			// 
			// layoutControlItem2
			// 
			this.layoutControlItem2.Control = this.devToolsPanel;
			this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
			this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem2.Name = "layoutControlItem2";
			this.layoutControlItem2.Size = new System.Drawing.Size(474, 44);
			this.layoutControlItem2.Text = "layoutControlItem2";
			this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem2.TextToControlDistance = 0;
			this.layoutControlItem2.TextVisible = false;
			// 
			// layoutControlItem3
			// 
			this.layoutControlItem3.Control = this.stsToolsPanel;
			this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
			this.layoutControlItem3.Location = new System.Drawing.Point(480, 0);
			this.layoutControlItem3.Name = "layoutControlItem3";
			this.layoutControlItem3.Size = new System.Drawing.Size(394, 44);
			this.layoutControlItem3.Text = "layoutControlItem3";
			this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem3.TextToControlDistance = 0;
			this.layoutControlItem3.TextVisible = false;
			// 
			// layoutControlItem4
			// 
			this.layoutControlItem4.Control = this.stsGridControl;
			this.layoutControlItem4.CustomizationFormText = "Steppers";
			this.layoutControlItem4.Location = new System.Drawing.Point(480, 44);
			this.layoutControlItem4.Name = "layoutControlItem4";
			this.layoutControlItem4.Size = new System.Drawing.Size(394, 566);
			this.layoutControlItem4.Text = "Steppers";
			this.layoutControlItem4.TextLocation = DevExpress.Utils.Locations.Top;
			this.layoutControlItem4.TextSize = new System.Drawing.Size(43, 13);
			// 
			// barManager
			// 
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.devToolsBar,
            this.stepperToolsBar});
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.DockControls.Add(this.devToolsStandaloneBarDockControl);
			this.barManager.DockControls.Add(this.stsStandaloneBarDockControl);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.devsNewBarButtonItem,
            this.devsEditBarButtonItem,
            this.devsDeleteBarButtonItem,
            this.stsNewBarButtonItem,
            this.stsEditBarButtonItem,
            this.stsDeleteBarButtonItem});
			this.barManager.MaxItemId = 6;
			// 
			// devToolsBar
			// 
			this.devToolsBar.BarName = "Tools";
			this.devToolsBar.DockCol = 0;
			this.devToolsBar.DockRow = 0;
			this.devToolsBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
			this.devToolsBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.devsNewBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.devsEditBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.devsDeleteBarButtonItem)});
			this.devToolsBar.OptionsBar.AllowQuickCustomization = false;
			this.devToolsBar.OptionsBar.DisableCustomization = true;
			this.devToolsBar.OptionsBar.DrawDragBorder = false;
			this.devToolsBar.OptionsBar.UseWholeRow = true;
			this.devToolsBar.StandaloneBarDockControl = this.devToolsStandaloneBarDockControl;
			this.devToolsBar.Text = "Devices Tools";
			// 
			// devsNewBarButtonItem
			// 
			this.devsNewBarButtonItem.Caption = "New";
			this.devsNewBarButtonItem.Glyph = global::NORTALIA.Control.Programmer.Properties.Resources._new;
			this.devsNewBarButtonItem.Id = 0;
			this.devsNewBarButtonItem.Name = "devsNewBarButtonItem";
			this.devsNewBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.devsNewBarButtonItem_ItemClick);
			// 
			// devsEditBarButtonItem
			// 
			this.devsEditBarButtonItem.Caption = "Edit";
			this.devsEditBarButtonItem.Enabled = false;
			this.devsEditBarButtonItem.Glyph = global::NORTALIA.Control.Programmer.Properties.Resources.edit1;
			this.devsEditBarButtonItem.Id = 1;
			this.devsEditBarButtonItem.Name = "devsEditBarButtonItem";
			this.devsEditBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.devsEditBarButtonItem_ItemClick);
			// 
			// devsDeleteBarButtonItem
			// 
			this.devsDeleteBarButtonItem.Caption = "Delete";
			this.devsDeleteBarButtonItem.Enabled = false;
			this.devsDeleteBarButtonItem.Glyph = global::NORTALIA.Control.Programmer.Properties.Resources.delete_2;
			this.devsDeleteBarButtonItem.Id = 2;
			this.devsDeleteBarButtonItem.Name = "devsDeleteBarButtonItem";
			this.devsDeleteBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.devsDeleteBarButtonItem_ItemClick);
			// 
			// stepperToolsBar
			// 
			this.stepperToolsBar.BarName = "StepperToolsBar";
			this.stepperToolsBar.DockCol = 0;
			this.stepperToolsBar.DockRow = 0;
			this.stepperToolsBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
			this.stepperToolsBar.FloatLocation = new System.Drawing.Point(719, 231);
			this.stepperToolsBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.stsNewBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.stsEditBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.stsDeleteBarButtonItem)});
			this.stepperToolsBar.OptionsBar.AllowQuickCustomization = false;
			this.stepperToolsBar.OptionsBar.DrawDragBorder = false;
			this.stepperToolsBar.OptionsBar.UseWholeRow = true;
			this.stepperToolsBar.StandaloneBarDockControl = this.stsStandaloneBarDockControl;
			this.stepperToolsBar.Text = "Stepper Tools";
			// 
			// stsNewBarButtonItem
			// 
			this.stsNewBarButtonItem.Caption = "New";
			this.stsNewBarButtonItem.Enabled = false;
			this.stsNewBarButtonItem.Glyph = global::NORTALIA.Control.Programmer.Properties.Resources._new;
			this.stsNewBarButtonItem.Id = 3;
			this.stsNewBarButtonItem.Name = "stsNewBarButtonItem";
			this.stsNewBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.stsNewBarButtonItem_ItemClick);
			// 
			// stsEditBarButtonItem
			// 
			this.stsEditBarButtonItem.Caption = "Edit";
			this.stsEditBarButtonItem.Enabled = false;
			this.stsEditBarButtonItem.Glyph = global::NORTALIA.Control.Programmer.Properties.Resources.edit1;
			this.stsEditBarButtonItem.Id = 4;
			this.stsEditBarButtonItem.Name = "stsEditBarButtonItem";
			this.stsEditBarButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.stsEditBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.stsEditBarButtonItem_ItemClick);
			// 
			// stsDeleteBarButtonItem
			// 
			this.stsDeleteBarButtonItem.Caption = "Delete";
			this.stsDeleteBarButtonItem.Enabled = false;
			this.stsDeleteBarButtonItem.Glyph = global::NORTALIA.Control.Programmer.Properties.Resources.delete_2;
			this.stsDeleteBarButtonItem.Id = 5;
			this.stsDeleteBarButtonItem.Name = "stsDeleteBarButtonItem";
			this.stsDeleteBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.stsDeleteBarButtonItem_ItemClick);
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Size = new System.Drawing.Size(882, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 618);
			this.barDockControlBottom.Size = new System.Drawing.Size(882, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 618);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(882, 0);
			this.barDockControlRight.Size = new System.Drawing.Size(0, 618);
			// 
			// DevicesEditXtraForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(882, 618);
			this.Controls.Add(this.devToolsLayoutControl);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "DevicesEditXtraForm";
			this.TabImage = ((System.Drawing.Image)(resources.GetObject("$this.TabImage")));
			this.Text = "Devices";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DevicesEditXtraForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.devToolsLayoutControl)).EndInit();
			this.devToolsLayoutControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.stsGridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.devicesDataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stsLayoutView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colID1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colDeviceID)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colName1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stepAngleRepositoryItemSpinEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colStepAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.angleRepositoryItemSpinEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colMinAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colMaxAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
			this.stsToolsPanel.ResumeLayout(false);
			this.devToolsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.devsGridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.devicesGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.devGridLayoutControlItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraLayout.LayoutControl devToolsLayoutControl;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
		private DevExpress.XtraGrid.GridControl devsGridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView devicesGridView;
		private NORTALIA.Control.Data.DevicesDataSet devicesDataSet;
		private DevExpress.XtraGrid.Columns.GridColumn colID;
		private DevExpress.XtraGrid.Columns.GridColumn colName;
		private DevExpress.XtraGrid.Columns.GridColumn colAddress;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.Bar devToolsBar;
		private DevExpress.XtraBars.BarButtonItem devsNewBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem devsEditBarButtonItem;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarButtonItem devsDeleteBarButtonItem;
		private DevExpress.XtraBars.Bar stepperToolsBar;
		private DevExpress.XtraLayout.LayoutControlItem devGridLayoutControlItem;
		private DevExpress.XtraLayout.SplitterItem splitterItem1;
		private System.Windows.Forms.Panel stsToolsPanel;
		private DevExpress.XtraBars.StandaloneBarDockControl stsStandaloneBarDockControl;
		private System.Windows.Forms.Panel devToolsPanel;
		private DevExpress.XtraBars.StandaloneBarDockControl devToolsStandaloneBarDockControl;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
		private DevExpress.XtraBars.BarButtonItem stsNewBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem stsEditBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem stsDeleteBarButtonItem;
		private DevExpress.XtraGrid.GridControl stsGridControl;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
		private DevExpress.XtraGrid.Views.Layout.LayoutView stsLayoutView;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colID1;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colID1;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colDeviceID;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colDeviceID;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colName1;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colName1;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colStepAngle;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colStepAngle;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colMinAngle;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colMinAngle;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colMaxAngle;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colMaxAngle;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;
		private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit stepAngleRepositoryItemSpinEdit;
		private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit angleRepositoryItemSpinEdit;
	}
}
