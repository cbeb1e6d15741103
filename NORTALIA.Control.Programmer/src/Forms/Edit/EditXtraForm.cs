/*
 * Base DevExpress form for editor windows: the designer attaches Load to EditXtraForm_Load, which
 * calls the virtual DataLoad, so an override runs when the form first loads. DataSave, DataLoad
 * and DataUpdate by default write a debug trace and return true, and CanSave returns false,
 * leaving real behaviour to derived forms.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace NORTALIA.Control.Programmer.Forms.Edit
{
    public partial class EditXtraForm : XtraForm
    {
        //
        //  Tab image
        //

        [Category("Appearance")]
        public Image TabImage
        {
            get { return pTabImage; }
            set { pTabImage = value; }
        }

        private Image pTabImage = null;


        internal string fileName = "";

        public EditXtraForm()
        {
            InitializeComponent();
        }

        #region Methods
        public virtual bool DataSave()
        {
            System.Diagnostics.Debug.WriteLine("Data Save");
            return true;
        }
        public virtual bool DataLoad()
        {
            System.Diagnostics.Debug.WriteLine("Data Load");
            return true;
        }

        public virtual bool DataUpdate()
        {
            System.Diagnostics.Debug.WriteLine("Data Load");
            return true;
        }

        public virtual bool CanSave
        {
            get
            {
                // The base form never reports itself as savable; an override decides.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Attached to Load in InitializeComponent; the boolean from DataLoad is discarded here.
        /// </summary>
        private void EditXtraForm_Load(object sender, EventArgs e)
        {
            DataLoad();
        }

    }
}
