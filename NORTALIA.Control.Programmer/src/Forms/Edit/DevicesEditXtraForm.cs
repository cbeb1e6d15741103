/*
 * Edits a list of devices and their steppers, both held in one dataset that is read from and
 * written to devices.xml in the executable's folder. Picking a device in the left grid filters the
 * stepper cards on the right to that device and turns the toolbar buttons on or off. Each closed
 * editor, confirmed delete and form close writes the dataset back to the file, so the file follows
 * the grids after every change.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using NORTALIA.Control.Programmer.Properties;
using DevExpress.XtraGrid.Views.Base;
using NORTALIA.Control.Data;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraEditors.Repository;

namespace NORTALIA.Control.Programmer.Forms.Edit
{
	public partial class DevicesEditXtraForm:EditXtraForm
	{
		public DevicesEditXtraForm()
		{
			InitializeComponent();
		}
		public override bool DataLoad()
		{
			string fn = Program.exePath+"\\devices.xml";
			// If the file is missing, the dataset stays empty and the base load still runs.
			if(System.IO.File.Exists(fn))
			{
				devicesDataSet.ReadXml(fn,XmlReadMode.IgnoreSchema);
			}
			return base.DataLoad();
		}
		public override bool DataSave()
		{
			string fn = Program.exePath+"\\devices.xml";
			// The schema is not written, and DataLoad reads with IgnoreSchema, so the dataset's
			// own typed tables decide which columns come back.
			devicesDataSet.WriteXml(fn,XmlWriteMode.IgnoreSchema);
			return base.DataSave();
		}

		private void devsNewBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			// The new row is focused and its editor opened so typing starts in it at once.
			devicesGridView.AddNewRow();
			devicesGridView.Focus();
			devicesGridView.ShowEditor();
			devicesGridView.ActiveEditor.Focus();
		}
		private void devsEditBarButtonItem_ItemClick(object sender,ItemClickEventArgs e)
		{
			devicesGridView.Focus();
			devicesGridView.ShowEditor();
			devicesGridView.ActiveEditor.Focus();
		}
		private void devsDeleteBarButtonItem_ItemClick(object sender,ItemClickEventArgs e)
		{
			if(XtraMessageBox.Show(Properties.Resources.MsgConfirmDeviceDelete,"Devices",MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
			{
				devicesGridView.DeleteSelectedRows();
				DataSave();
			}
		}
		private void stsNewBarButtonItem_ItemClick(object sender,ItemClickEventArgs e)
		{
			// The new stepper is linked to the focused device through its ID and starts with a 0.5
			// step and a 0 to 720 range.
			DataRowView dr = (DataRowView)devicesGridView.GetRow(devicesGridView.FocusedRowHandle);
			DataRowView nr = ((DataView)stsLayoutView.DataSource).AddNew();
			nr["DeviceID"] = dr["ID"];
			nr["Name"] = "Axis Stepper";
			nr["StepAngle"] = 0.5f;
			nr["MinAngle"] = 0f;
			nr["MaxAngle"] = 720f;
			// The row from AddNew is still detached; adding it to its table makes it a real row
			// that the filtered view shows.
			nr.Row.Table.Rows.Add(nr.Row);
		}
		private void devicesGridView_FocusedRowChanged(object sender,FocusedRowChangedEventArgs e)
		{
			// Device edit, device delete and new stepper share one rule: at least one device row
			// is selected.
			devsEditBarButtonItem.Enabled = devicesGridView.SelectedRowsCount>0;
			devsDeleteBarButtonItem.Enabled = devsEditBarButtonItem.Enabled;
			stsNewBarButtonItem.Enabled = devsEditBarButtonItem.Enabled;
			DataView stsdv = (DataView)stsLayoutView.DataSource;
			if(stsNewBarButtonItem.Enabled)
			{
				DataRowView dr = (DataRowView)devicesGridView.GetRow(devicesGridView.FocusedRowHandle);
				if(dr==null)
				{
					// No device row is at hand, so the view filters on a fixed DeviceID of -999
					// instead of a real ID.
					stsdv.RowFilter = "DeviceID = -999"; 
				}
				else
				{
					// For a device with ID 3 the filter becomes "DeviceID = 3".
					stsdv.RowFilter = "DeviceID = "+dr["ID"].ToString();
				}
			}
			else
			{
				stsdv.RowFilter = "DeviceID = -999";
			}
		}

		private void devicesGridView_HiddenEditor(object sender, EventArgs e)
		{
			DataSave();
		}

		private void stsLayoutView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			stsEditBarButtonItem.Enabled = stsLayoutView.SelectedRowsCount>0;
			stsDeleteBarButtonItem.Enabled = stsEditBarButtonItem.Enabled;
		}

		private void stsLayoutView_HiddenEditor(object sender, EventArgs e)
		{
			DataSave();
		}
		private void stsEditBarButtonItem_ItemClick(object sender,ItemClickEventArgs e)
		{
			stsLayoutView.Focus();
			stsLayoutView.ShowEditor();
		}
		private void stsDeleteBarButtonItem_ItemClick(object sender,ItemClickEventArgs e)
		{
			if(XtraMessageBox.Show("Are you shure you want to delte selected stepper?","Steppers",MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
			{
				stsLayoutView.DeleteSelectedRows();
				DataSave();
			}
		}

		private void DevicesEditXtraForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			DataSave();
		}
	}
}
