/*
 * Edits a keyframe program for one device from devices.xml, with one curve per stepper of that
 * device, and saves and loads it as program XML. It can also drive the device live over TCP. The
 * lookup's EditValue, devicesDataSet and rpClient are shared by almost every method: device
 * changes rebuild the curves, and Connect creates rpClient. Selection changes then stream stepper
 * angles, a "get config" reply sends the device its steppers, and Run sends the whole program. Run
 * starts disabled and is enabled only once Connect succeeds. Defining DEBUG here keeps the
 * Debug.WriteLine trace in the disconnect handler compiled in.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Net.Sockets;
using System.Windows.Forms;
using PxAnim;
using PxAnim.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Pixel.Server;
using Pixel.Server.Utils;
using NORTALIA.Control.Programmer.Forms.Edit;
using NORTALIA.Control.Data;
using Pixel.Server.Clients;

namespace NORTALIA.Control.Programmer.Forms.Edit
{
    /// <summary>
    /// Document form whose DataLoad and DataSave use the fileName field, which DataLoad treats as
    /// an empty string for a new, unsaved document.
    /// </summary>
    public class ProgramXtraForm : EditXtraForm
    {
        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private PxAnim.Controls.AnimationsEditControl animationsEditControl;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private NORTALIA.Control.Data.DevicesDataSet devicesDataSet;
        private DevExpress.XtraEditors.LookUpEdit devLookUpEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private NORTALIA.Control.Data.ProgramDataSet programDataSet;
        private DevExpress.XtraEditors.SimpleButton connSimpleButton;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private System.Windows.Forms.ImageList connImageList;
        private DevExpress.XtraEditors.SimpleButton runSimpleButton;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        /// <summary>
        /// Live device connection, null while disconnected; Connect creates it, and manual
        /// disconnect, server disconnect and FormClosed release it and set it back to null.
        /// </summary>
        private Pixel.Server.Clients.PixelServerNORTALIAClient rpClient;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Each client is created against this server, and its ClientDisconnected event is what
        /// returns the toolbar to the disconnected state when a link drops.
        /// </summary>
        private PixelServer server = new PixelServer();
        /// <summary>
        /// Curve palette indexed modulo its count, so curves four, five and six reuse red, green
        /// and blue.
        /// </summary>
        private List<Color> cols = new List<Color>();

        public ProgramXtraForm()
        {
            InitializeComponent();
            cols.Add(Color.Red);
            cols.Add(Color.Green);
            cols.Add(Color.Blue);
             // Subscribed for the form's lifetime; FormClosing removes the handler when a client
             // is open at close.
             server.ClientDisconnected += new PixelServerClientEventHandler(server_ClientDisconnected);
        }

        /// <summary>
        /// Releases the designer components such as the image list; the device client is released
        /// separately in FormClosed.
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
        /// The device lookup and the Connect and Run buttons sit in a Settings group above the
        /// curve editor. Run and the editor start disabled until a connection or a device exists.
        /// connImageList indexes 0 to 3 hold disconnected, connected, play and stop, which the
        /// handlers swap in.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgramXtraForm));
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.runSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.connImageList = new System.Windows.Forms.ImageList(this.components);
            this.connSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.devLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.devicesDataSet = new NORTALIA.Control.Data.DevicesDataSet();
            this.animationsEditControl = new PxAnim.Controls.AnimationsEditControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.programDataSet = new NORTALIA.Control.Data.ProgramDataSet();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.devLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicesDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.programDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.runSimpleButton);
            this.layoutControl.Controls.Add(this.connSimpleButton);
            this.layoutControl.Controls.Add(this.devLookUpEdit);
            this.layoutControl.Controls.Add(this.animationsEditControl);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControl.Name = "layoutControl";
            this.layoutControl.Root = this.layoutControlGroup1;
            this.layoutControl.Size = new System.Drawing.Size(618, 543);
            this.layoutControl.TabIndex = 0;
            this.layoutControl.Text = "layoutControl1";
            // 
            // runSimpleButton
            // 
            this.runSimpleButton.Enabled = false;
            this.runSimpleButton.ImageIndex = 2;
            this.runSimpleButton.ImageList = this.connImageList;
            this.runSimpleButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.runSimpleButton.Location = new System.Drawing.Point(356, 33);
            this.runSimpleButton.Name = "runSimpleButton";
            this.runSimpleButton.Size = new System.Drawing.Size(94, 22);
            this.runSimpleButton.StyleController = this.layoutControl;
            this.runSimpleButton.TabIndex = 9;
            this.runSimpleButton.Text = "Run";
            this.runSimpleButton.Click += new System.EventHandler(this.runSimpleButton_Click);
            // 
            // connImageList
            // 
            this.connImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("connImageList.ImageStream")));
            this.connImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.connImageList.Images.SetKeyName(0, "disconnected.png");
            this.connImageList.Images.SetKeyName(1, "connected.png");
            this.connImageList.Images.SetKeyName(2, "play.png");
            this.connImageList.Images.SetKeyName(3, "stop.png");
            // 
            // connSimpleButton
            // 
            this.connSimpleButton.ImageIndex = 0;
            this.connSimpleButton.ImageList = this.connImageList;
            this.connSimpleButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.connSimpleButton.Location = new System.Drawing.Point(258, 33);
            this.connSimpleButton.Name = "connSimpleButton";
            this.connSimpleButton.Size = new System.Drawing.Size(94, 22);
            this.connSimpleButton.StyleController = this.layoutControl;
            this.connSimpleButton.TabIndex = 7;
            this.connSimpleButton.Text = "Connect";
            this.connSimpleButton.Click += new System.EventHandler(this.connButton_Click);
            // 
            // devLookUpEdit
            // 
            this.devLookUpEdit.Location = new System.Drawing.Point(52, 33);
            this.devLookUpEdit.Name = "devLookUpEdit";
            this.devLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.devLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("ID", "ID", 75, DevExpress.Utils.FormatType.None, "", false, DevExpress.Utils.HorzAlignment.Near),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "Name", 78, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Near)});
            this.devLookUpEdit.Properties.DataSource = this.devicesDataSet;
            this.devLookUpEdit.Properties.DisplayMember = "Devices.Name";
            this.devLookUpEdit.Properties.NullText = "None";
            this.devLookUpEdit.Properties.ShowFooter = false;
            this.devLookUpEdit.Properties.ShowHeader = false;
            this.devLookUpEdit.Properties.ValueMember = "Devices.ID";
            this.devLookUpEdit.Size = new System.Drawing.Size(202, 20);
            this.devLookUpEdit.StyleController = this.layoutControl;
            this.devLookUpEdit.TabIndex = 5;
            this.devLookUpEdit.EditValueChanged += new System.EventHandler(this.devLookUpEdit_EditValueChanged);
            this.devLookUpEdit.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.devLookUpEdit_EditValueChanging);
            // 
            // devicesDataSet
            // 
            this.devicesDataSet.DataSetName = "DevicesDataSet";
            this.devicesDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // animationsEditControl
            // 
            this.animationsEditControl.BackColor = System.Drawing.Color.DarkGray;
            this.animationsEditControl.Enabled = false;
            this.animationsEditControl.InputPosition = 0F;
            this.animationsEditControl.Location = new System.Drawing.Point(6, 66);
            this.animationsEditControl.Name = "animationsEditControl";
            this.animationsEditControl.SelectedValueAnimation = null;
            this.animationsEditControl.Size = new System.Drawing.Size(606, 471);
            this.animationsEditControl.TabIndex = 4;
            this.animationsEditControl.ValueMaximum = 1F;
            this.animationsEditControl.ValueMinimum = -1F;
            this.animationsEditControl.SelectionChanged += new System.EventHandler(this.animationsEditControl_SelectionChanged);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlGroup2});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlGroup1.Size = new System.Drawing.Size(618, 543);
            this.layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Text = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.animationsEditControl;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 60);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(610, 475);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = "Settings";
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem1,
            this.layoutControlItem2,
            this.layoutControlItem4,
            this.layoutControlItem3});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlGroup2.Size = new System.Drawing.Size(610, 60);
            this.layoutControlGroup2.Text = "Settings";
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem1.Location = new System.Drawing.Point(441, 0);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(155, 26);
            this.emptySpaceItem1.Text = "emptySpaceItem1";
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.devLookUpEdit;
            this.layoutControlItem2.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlItem2.CustomizationFormText = "Device:";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(245, 26);
            this.layoutControlItem2.Text = "Device:";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(36, 13);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.connSimpleButton;
            this.layoutControlItem4.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem4.Location = new System.Drawing.Point(245, 0);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(98, 26);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(98, 26);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(98, 26);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "layoutControlItem4";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextToControlDistance = 0;
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.runSimpleButton;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new System.Drawing.Point(343, 0);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(98, 26);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(98, 26);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(98, 26);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;
            // 
            // programDataSet
            // 
            this.programDataSet.DataSetName = "ProgramDataSet";
            this.programDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // ProgramXtraForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 543);
            this.Controls.Add(this.layoutControl);
            this.Name = "ProgramXtraForm";
            this.TabImage = ((System.Drawing.Image)(resources.GetObject("$this.TabImage")));
            this.Text = "Program";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgramXtraForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProgramXtraForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.devLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicesDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.programDataSet)).EndInit();
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Resets the toolbar to the disconnected state and releases the client; runs on the UI
        /// thread only.
        /// </summary>
        void _server_ClientDisconnected(PixelServerClientEventArgs e)
        {
            // Printed because DEBUG is defined at the top of the file.
            Debug.WriteLine("Client Disc: " + e.Client.ClientIP);
            // A client that Disconnect already released, and that a new one may have replaced,
            // leaves the current state alone.
            if (e.Client != rpClient)
                return;
            connSimpleButton.Text = "Connect";
            connSimpleButton.ImageIndex = 0;
            runSimpleButton.Enabled = false;
            devLookUpEdit.Enabled = true;
            rpClient.Dispose();
            rpClient = null;
        }

        void server_ClientDisconnected(PixelServerClientEventArgs e)
        {
            // A disconnect that arrives after the form is gone must not touch its controls.
            if (IsDisposed)
                return;
            // The disconnect event can be raised off the UI thread, so control updates are
            // marshalled through Invoke.
            if (InvokeRequired)
            {
                PixelServerClientEventHandler d = new PixelServerClientEventHandler(_server_ClientDisconnected);
                // Invoke waits until the UI thread has run the handler, so the toolbar is reset
                // before the raising thread continues.
                this.Invoke(d, new object[] { e });
            }
            else
            {
                _server_ClientDisconnected(e);
            }
        }

        /// <summary>
        /// Rebuilds the program dataset from the editor on every save, so the file holds exactly
        /// the current curves.
        /// </summary>
        public override bool DataSave()
        {
            // Clearing first stops rows from an earlier save, load or Run from being written
            // again.
            programDataSet.Clear();
            // EditValue is cast to int, so saving needs a device to be selected.
            programDataSet.Info.AddInfoRow(devLookUpEdit.Text, (int)devLookUpEdit.EditValue);

            // Curves are written in editor order, and each key row is added under its AnimsRow
            // parent, so DataLoad can regroup keys by curve.
            foreach (ValueAnimation anim in animationsEditControl.ValueAnimations)
            {
                ProgramDataSet.AnimsRow animsRow = programDataSet.Anims.AddAnimsRow(anim.Name);
                foreach (ValueKey key in anim.Keys)
                {
                    programDataSet.AnimsKeys.AddAnimsKeysRow(animsRow, key.Time, key.Value);
                }
            }
            // IgnoreSchema writes data alone, matching the IgnoreSchema read in DataLoad.
            programDataSet.WriteXml(fileName, XmlWriteMode.IgnoreSchema);
            // The tab caption takes the file name, which also names a document saved for the first
            // time.
            Text = PxAnim.Utils.Misc.PathGetFileName(fileName);
            // The base save runs after the file is written, and its result is what this method
            // returns.
            return base.DataSave();
        }
        public override bool DataLoad()
        {
            // The device list lives in devices.xml beside the executable; without it the lookup
            // has no rows and shows None.
            string fn = Program.exePath + "\\devices.xml";
            if (File.Exists(fn))
            {
                devicesDataSet.Clear();
                // Clearing before ReadXml stops a second load from merging duplicate device rows
                // into the old ones.
                devicesDataSet.ReadXml(fn, XmlReadMode.IgnoreSchema);
            }
            // Rebinding to the table itself replaces the designer's dataset-qualified members such
            // as Devices.Name.
            devLookUpEdit.Properties.ValueMember = "ID";
            devLookUpEdit.Properties.DisplayMember = "Name";
            devLookUpEdit.Properties.DataSource = devicesDataSet.Devices;
            // A new document takes the first device; a file sets its own device below, with no
            // device to change away from, so nothing is asked.
            if (devicesDataSet.Devices.Count > 0 && fileName.Length == 0)
            {
                devLookUpEdit.EditValue = devicesDataSet.Devices[0].ID;
            }
           // An empty file name means a new document, which keeps the first device and its blank
           // curves.
           if (fileName.Length > 0)
           {
               // The file must hold an Info row, as DataSave writes, since its first row supplies
               // the device on the next line.
               programDataSet.ReadXml(fileName, XmlReadMode.IgnoreSchema);
               // Setting the device here raises the change events, which rebuild the animation
               // list; it is cleared after them, so the loop below refills it from the file alone.
               devLookUpEdit.EditValue = programDataSet.Info[0].DeviceID;
               animationsEditControl.ValueAnimations.Clear();

               // The color index runs in the same order as in the device-change handler, so curve
               // n gets the same color either way.
               int i= 0;
               foreach (ProgramDataSet.AnimsRow animRow in programDataSet.Anims)
               {
                   ValueAnimation anim = new ValueAnimation(animRow.Name, cols[i%cols.Count]);
                   // Stepper names are matched for the file's device; single quotes are doubled so
                   // a name containing one does not break the filter expression.
                   var rows = devicesDataSet.Steppers.Select("Name = '" + anim.Name.Replace("'", "''") + "' AND DeviceID = '" + devLookUpEdit.EditValue + "'");
                   // An animation whose name has no stepper on this device is kept but carries no
                   // Tag.
                   if (rows.Length > 0)
                   {
                       anim.Tag = rows[0];
                   }
                   // A new animation starts with a default key, which is removed so only the keys
                   // from the file remain.
                   anim.Keys.Clear();
                   ProgramDataSet.AnimsKeysRow[] keys = animRow.GetAnimsKeysRows();
                   for (int a = 0; a < keys.Length; ++a)
                   {
                       ProgramDataSet.AnimsKeysRow key = keys[a];
                       // Arguments are passed Value then Time, the reverse of the Time, Value
                       // order that DataSave passes to AddAnimsKeysRow.
                       anim.Keys.Add(new ValueKey(key.Value, key.Time));
                   }

                   animationsEditControl.ValueAnimations.Add(anim);
                   i++;
               }

               // The first curve is selected so the editor opens on a curve; a file with no curves
               // clears the selection instead.
               if (animationsEditControl.ValueAnimations.Count > 0)
               {
                   animationsEditControl.SelectedValueAnimation = animationsEditControl.ValueAnimations[0];
               }
               else
               {
                   animationsEditControl.SelectedValueAnimation = null;
               }
               // The caption shows the loaded file's name rather than a path.
               Text = PxAnim.Utils.Misc.PathGetFileName(fileName);
           }
            // The base load runs last, after the form already holds the file's device and curves.
            return base.DataLoad();
        }
        /// <summary>
        /// The document is always reported as saveable, although DataSave still needs a selected
        /// device for its int cast.
        /// </summary>
        public override bool CanSave
        {
            get
            {
                return true;
            }
        }


        private void devLookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Choosing None keeps the existing curves and the editor's Enabled state, and drops
            // only the selection.
            if (devLookUpEdit.EditValue == null)
            {
                animationsEditControl.SelectedValueAnimation = null;
            }
            else
            {
                // The old curves are dropped here; this is the keyframe loss the changing handler
                // warns about.
                animationsEditControl.ValueAnimations.Clear();
                // Each stepper of the chosen device gets one animation, colored in turn red, green
                // and blue.
                var rows = devicesDataSet.Steppers.Select("DeviceID = " + devLookUpEdit.EditValue);
                int i = 0;
                foreach (DevicesDataSet.SteppersRow row in rows)
                {
                    // With four steppers, i runs 0 to 3 and gives red, green, blue and then red
                    // again.
                    ValueAnimation anim = new ValueAnimation(row.Name, cols[i % cols.Count]);
                    anim.Tag = row;
                    // The first key of each new curve starts at -1, which maps to the stepper's
                    // MinAngle.
                    anim.Keys[0].Value = -1;

                    animationsEditControl.ValueAnimations.Add(anim);
                    i++;
                }
                // Choosing a device is what enables the editor, which the designer leaves
                // disabled.
                animationsEditControl.Enabled = true;
                if (animationsEditControl.ValueAnimations.Count > 0)
                {
                    animationsEditControl.SelectedValueAnimation = animationsEditControl.ValueAnimations[0];
                }
                else
                {
                    animationsEditControl.SelectedValueAnimation = null;
                }
            }
        }
        /// <summary>
        /// Any change away from an existing device asks first, because switching clears all
        /// keyframe curves; No cancels the change.
        /// </summary>
        private void devLookUpEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if (e.OldValue != null)
            {
                // No is the default button, so pressing Enter keeps the current device and its
                // curves.
                if( XtraMessageBox.Show("Are you shure you want to change device?\nThis operation will loose current keyframe data!"
                    , "Change Device"
                    , MessageBoxButtons.YesNo
                    , MessageBoxIcon.Question
                    , MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                e.Cancel = true;
                }
            }
        }
        private void connButton_Click(object sender, EventArgs e)
        {
            // The button caption doubles as the connection state flag.
            if (connSimpleButton.Text == "Connect")
            {
                // Looks up the selected device's address; with no device selected, or none
                // matching, there is nothing to connect to.
                DevicesDataSet.DevicesRow device = devLookUpEdit.EditValue == null ? null : devicesDataSet.Devices.FindByID((int)devLookUpEdit.EditValue);
                if (device == null)
                    return;
                try
                {
                    // Fixed TCP port the device listens on.
                    int port = 32478;
                    // This constructor connects synchronously, so the UI waits until the device
                    // answers or a SocketException is thrown.
                    TcpClient tcpClient = new TcpClient(device.Address, port);
                    // The client is tied to the shared server, whose disconnect event resets this
                    // toolbar if the link drops.
                    rpClient = new PixelServerNORTALIAClient(server, tcpClient);
                    // Topic and value replies from the device are handled in OnNORTALIAData.
                    rpClient.OnData += new NORTALIADataEventHandler(OnNORTALIAData);
                    // The lookup is locked while connected, so the device whose steppers the angle
                    // code and the config reply read stays the same.
                    devLookUpEdit.Enabled = false;
                    connSimpleButton.Text = "Disconnect";
                    connSimpleButton.ImageIndex = 1;
                    runSimpleButton.Enabled = true;
                }
                catch (SocketException ex)
                {
                    XtraMessageBox.Show(ex.Message, "Device Connect Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }                
            }
            else
            {
                // Manual disconnect restores the same toolbar state as the server disconnect
                // handler, then closes and disposes the client.
                connSimpleButton.Text = "Connect";
                runSimpleButton.Enabled = false;
                connSimpleButton.ImageIndex = 0;
                devLookUpEdit.Enabled = true;
                rpClient.Close();
                rpClient.Dispose();
                rpClient = null;
            }
        }
        /// <summary>
        /// Builds a one-device copy holding only the chosen device and its steppers, so the config
        /// sent excludes every other device.
        /// </summary>
        private void SendConfig(DevicesDataSet.DevicesRow dev)
        {
            using (DevicesDataSet info = new DevicesDataSet())
            {
                // The copied device row gets an ID from the new table rather than the source ID,
                // which is why steppers are relinked below.
                DevicesDataSet.DevicesRow d = info.Devices.AddDevicesRow(dev.Name,dev.Address);
                DevicesDataSet.SteppersRow[] rows = dev.GetSteppersRows();
                for (int i = 0; i < rows.Length;++i)
                {
                    DevicesDataSet.SteppersRow stepper = rows[i];
                    // Each stepper is built as a detached row and added to the table once all of
                    // its fields are set.
                    DevicesDataSet.SteppersRow newStepper = info.Steppers.NewSteppersRow();

                    // The copy gets its own ID, so each stepper is linked to the new row rather
                    // than the source ID.
                    newStepper.DeviceID = d.ID;
                    newStepper.MinAngle = stepper.MinAngle;
                    newStepper.MaxAngle = stepper.MaxAngle;
                    newStepper.Name = stepper.Name;
                    newStepper.StepAngle = stepper.StepAngle;
                    info.Steppers.AddSteppersRow(newStepper);
                }
                // Accepting changes keeps row state markers out of the serialized XML.
                info.AcceptChanges();
                string xml = Pixel.Server.Utils.Misc.DataSetToXmlString(info);
                // The config travels as an XML string under the "config" command.
                rpClient.SendCommand("config", xml);
            }
        }
        private void StopProgram()
        {
            // Sends the stop command; the Run button caption is switched back by
            // runSimpleButton_Click.
            rpClient.SendCommand("stop_program", "1");
        }
        /// <summary>
        /// Serializes the same layout as DataSave, but sends it instead of writing a file.
        /// </summary>
        private void SendProgram()
        {
            // This reuses programDataSet, so Run replaces any rows that a load or save left in it.
            programDataSet.Clear();
            programDataSet.Info.AddInfoRow(devLookUpEdit.Text, (int)devLookUpEdit.EditValue);

            foreach (ValueAnimation anim in animationsEditControl.ValueAnimations)
            {
                ProgramDataSet.AnimsRow animsRow = programDataSet.Anims.AddAnimsRow(anim.Name);
                foreach (ValueKey key in anim.Keys)
                {
                    programDataSet.AnimsKeys.AddAnimsKeysRow(animsRow, key.Time, key.Value);
                }
            }

            string xml = Pixel.Server.Utils.Misc.DataSetToXmlString(programDataSet);
            // The program travels as an XML string under the "program" command.
            rpClient.SendCommand("program", xml);            
        }
        void OnNORTALIAData(PixelServerNORTALIAClient c, NORTALIADataEventArgs e)
        {
            // Replies from the device name a topic and a value; unknown topics or values are
            // ignored.
            switch (e.Name)
            {
                case "get":
                    switch (e.Data)
                    {
                        case "config":
                            // This uses the lookup's current device, which stays fixed while
                            // connected because the lookup is locked.
                            SendConfig(devicesDataSet.Devices.FindByID((int)devLookUpEdit.EditValue));
                            // After the device asks for its config, the current curve positions
                            // are pushed at once so the motors start from what the editor shows.
                            animationsEditControl_SelectionChanged(animationsEditControl, EventArgs.Empty);
                            break;
                    }
                    break;
                case "state":
                    switch (e.Data)
                    {
                        // The device reports its own run state, which keeps the Run/Stop button in
                        // step with it even when the program stops on the device side.
                        case "running":
                            runSimpleButton.Text = "Stop";
                            runSimpleButton.ImageIndex = 3;
                            break;
                        case "stopped":
                            runSimpleButton.Text = "Run";
                            runSimpleButton.ImageIndex = 2;
                            break;
                    }
                    break;
            }
        }     

        private void animationsEditControl_SelectionChanged(object sender, EventArgs e)
        {
            // Angles are streamed only while a client connection exists; without one, selection
            // changes stay local.
            if (rpClient != null)
            {
                // FindByID needs a selected device for the int cast and a matching row; the
                // connected lookup keeps both fixed.
                var rows = devicesDataSet.Devices.FindByID((int)devLookUpEdit.EditValue).GetSteppersRows();
                // The device takes one angle a stepper, in the order of its steppers; a stepper
                // with no curve stays at its MinAngle, where a new curve starts.
                float[] angles = new float[rows.Length];
                for (int i = 0; i < rows.Length; ++i)
                    angles[i] = rows[i].MinAngle;
                for (int i = 0; i < animationsEditControl.ValueAnimations.Count; ++i)
                {
                    ValueAnimation anim = animationsEditControl.ValueAnimations[i];
                    // Maps the curve value range -1..1 onto 0..1, so -1 gives 0, 0 gives 0.5 and 1
                    // gives 1 before scaling to the stepper's angle range.
                    float f = (anim.GetValueAtTime(animationsEditControl.Position) + 1) * .5f;
                    // Each curve drives the stepper in its Tag; a curve with no stepper of this
                    // device sends nothing.
                    DevicesDataSet.SteppersRow stepper = anim.Tag as DevicesDataSet.SteppersRow;
                    // Matching is by row reference against this device's rows; loaded curves take
                    // their Tag from the same devicesDataSet, so they match too.
                    int at = Array.IndexOf(rows, stepper);
                    if (at < 0)
                        continue;
                    // Linear blend between the stepper limits; with MinAngle 0, MaxAngle 180 and f
                    // 0.25 the angle sent is 45.
                    angles[at] = stepper.MinAngle + f * (stepper.MaxAngle - stepper.MinAngle);
                }
                // One array goes per call, holding every stepper's angle, including those with no
                // curve.
                rpClient.SendStepperAngles(angles);
            }
        }
        private void ProgramXtraForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (rpClient != null)
            {
                // Unhooking before Close keeps the disconnect handler from running on a form that
                // is closing.
                server.ClientDisconnected -= new PixelServerClientEventHandler(server_ClientDisconnected);
                // Only Close runs here; the client is disposed and released in FormClosed.
                rpClient.Close();
            }
        }

        /// <summary>
        /// The client is disposed after closing so the connection is closed before its resources
        /// are released.
        /// </summary>
        private void ProgramXtraForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (rpClient != null)
            {
                rpClient.Dispose();
                rpClient = null;
            }
        }

        /// <summary>
        /// The button state is flipped right away; a later state message from the device can set it
        /// again.
        /// </summary>
        private void runSimpleButton_Click(object sender, EventArgs e)
        {
            // The caption serves as the run-state flag, in the same way as the Connect button.
            if (runSimpleButton.Text == "Run")
            {
                // The program is sent when the user presses Run, so it holds the curves as they
                // are at that moment.
                SendProgram();
                runSimpleButton.Text = "Stop";
                runSimpleButton.ImageIndex = 3;
            }
            else
            {
                // Stopping is a single command, and the program data on the device is left alone.
                StopProgram();
                runSimpleButton.Text = "Run";
                runSimpleButton.ImageIndex = 2;
            }
        }

    }
}
