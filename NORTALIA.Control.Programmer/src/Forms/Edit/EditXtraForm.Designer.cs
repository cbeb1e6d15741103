namespace NORTALIA.Control.Programmer.Forms.Edit
{
    partial class EditXtraForm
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
            this.SuspendLayout();
            // 
            // EditXtraForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "EditXtraForm";
            this.Text = "EditXtraForm";
            this.Load += new System.EventHandler(this.EditXtraForm_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
