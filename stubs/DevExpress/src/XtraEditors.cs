// Stand-in for DevExpress (not served by any registry here): the XtraEditors types that the programmer uses, on WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }

    public enum ImageLocation { Default, MiddleLeft, MiddleCenter, MiddleRight }

    /// <summary>
    /// A WinForms button; ImageList and ImageIndex are the button's own.
    /// </summary>
    public class SimpleButton : Button
    {
        /// <summary>
        /// Kept but never read, so the image stays where the WinForms button puts it, unlike
        /// DevExpress, which places it by this value.
        /// </summary>
        public ImageLocation ImageLocation { get; set; }
        public object StyleController { get; set; }
    }

    /// <summary>
    /// A drop-down list of the DisplayMember of the rows of Properties.DataSource (a table, or a data set with
    /// "Table.Column" members); EditValue is the ValueMember value of the chosen row.
    /// </summary>
    public class LookUpEdit : Control
    {
        private ComboBox combo = new ComboBox();
        private List<object> values = new List<object>();
        private List<string> names = new List<string>();
        private object editValue;

        public LookUpEdit()
        {
            combo.Dock = DockStyle.Fill;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            Controls.Add(combo);
            combo.DropDown += (s, e) => Fill();
            combo.SelectionChangeCommitted += (s, e) =>
            {
                if (!ChangeValue(values[combo.SelectedIndex])) Fill();
            };
        }

        public RepositoryItemLookUpEdit Properties { get; } = new RepositoryItemLookUpEdit();
        public object StyleController { get; set; }

        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return editValue; }
            set { ChangeValue(value); }
        }

        /// <summary>
        /// The shown name of the chosen row, or NullText.
        /// </summary>
        public override string Text
        {
            get
            {
                Fill();
                int i = values.IndexOf(editValue);
                return i < 0 ? Properties.NullText : names[i];
            }
        }

        private bool ChangeValue(object value)
        {
            if (Equals(value, editValue)) return true;
            ChangingEventArgs e = new ChangingEventArgs(editValue, value);
            if (EditValueChanging != null) EditValueChanging(this, e);
            if (e.Cancel) return false;
            editValue = value;
            Fill();
            if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
            return true;
        }

        private static string Column(string member)
        {
            return member.Substring(member.LastIndexOf('.') + 1);
        }

        private void Fill()
        {
            DataTable table = Properties.DataSource as DataTable;
            if (Properties.DataSource is DataSet)
                table = ((DataSet)Properties.DataSource).Tables[Properties.DisplayMember.Split('.')[0]];
            values.Clear();
            names.Clear();
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    values.Add(row[Column(Properties.ValueMember)]);
                    names.Add(Convert.ToString(row[Column(Properties.DisplayMember)]));
                }
            }
            combo.Items.Clear();
            combo.Items.AddRange(names.ToArray());
            combo.SelectedIndex = values.IndexOf(editValue);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Combo }

    public class EditorButton
    {
        public EditorButton() { }
        /// <summary>
        /// The kind is ignored and no button is drawn from it, unlike DevExpress, where Combo adds
        /// a drop-down button.
        /// </summary>
        public EditorButton(ButtonPredefines kind) { }
    }

    public class LookUpColumnInfo
    {
        /// <summary>
        /// Every argument is dropped, so the drop-down here lists only the DisplayMember text,
        /// unlike DevExpress, which shows these columns in it.
        /// </summary>
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment) { }
    }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class FormatInfo
    {
        public string FormatString { get; set; }
        public FormatType FormatType { get; set; }
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
    }

    /// <summary>
    /// Editor settings; the stand-in keeps them and edits cells with plain text boxes.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public MaskProperties Mask { get; } = new MaskProperties();
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public bool IsFloatValue { get; set; }
    }

    public class RepositoryItemLookUpEdit : RepositoryItem
    {
        public List<LookUpColumnInfo> Columns { get; } = new List<LookUpColumnInfo>();
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public string NullText { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowHeader { get; set; }
    }
}
