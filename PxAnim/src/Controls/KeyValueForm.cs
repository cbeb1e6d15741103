/*
 * Shows a fixed dialog that collects one time and one value, each to four decimal places. The time
 * box runs from 0 to 1,000,000 and starts at 1, while the value box keeps the NumericUpDown
 * default range of 0 to 100. OK and Cancel carry DialogResult values and act as the form's accept
 * and cancel buttons, so Enter and Escape close the dialog with no code.
 */
using System;
using System.Windows.Forms;

namespace PxAnim.Controls
{
    /// <summary>
    /// Dialog for entering a key's time and value; callers read the two internal NumericUpDown
    /// fields after OK.
    /// </summary>
    public class KeyValueForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public KeyValueForm()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates a container, so components stays null and only the
            // base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.valueNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.timeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.valueNumericUpDown)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.valueNumericUpDown);
            this.groupBox1.Location = new System.Drawing.Point(148, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(137, 46);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Value";
            // 
            // valueNumericUpDown
            // 
            this.valueNumericUpDown.DecimalPlaces = 4;
            this.valueNumericUpDown.Location = new System.Drawing.Point(6, 19);
            this.valueNumericUpDown.Name = "valueNumericUpDown";
            this.valueNumericUpDown.Size = new System.Drawing.Size(125, 20);
            this.valueNumericUpDown.TabIndex = 0;
            this.valueNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.valueNumericUpDown.Enter += new System.EventHandler(this.valueNumericUpDown_Enter);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(210, 57);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.timeNumericUpDown);
            this.groupBox2.Location = new System.Drawing.Point(6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(137, 46);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Time";
            // 
            // timeNumericUpDown
            // 
            this.timeNumericUpDown.DecimalPlaces = 4;
            this.timeNumericUpDown.Location = new System.Drawing.Point(6, 19);
            this.timeNumericUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.timeNumericUpDown.Name = "timeNumericUpDown";
            this.timeNumericUpDown.Size = new System.Drawing.Size(125, 20);
            this.timeNumericUpDown.TabIndex = 0;
            this.timeNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.timeNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(129, 58);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // KeyValueForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(290, 86);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KeyValueForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Key";
            this.Load += new System.EventHandler(this.KeyValueForm_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.valueNumericUpDown)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        private void KeyValueForm_Load(object sender, EventArgs e)
        {
            // Puts the cursor in the value box first, even though the time box comes earlier in
            // tab order.
            valueNumericUpDown.Focus();
            valueNumericUpDown.Select();
        }

        private void valueNumericUpDown_Enter(object sender, EventArgs e)
        {
            // Selecting on entry lets typing replace the current value.
            valueNumericUpDown.Select(0, valueNumericUpDown.Text.Length);
        }

        private GroupBox groupBox1;
        private Button okButton;
        /// <summary>
        /// Internal rather than private so code in the same assembly can preset or read the
        /// entries.
        /// </summary>
        internal NumericUpDown valueNumericUpDown;
        private GroupBox groupBox2;
        internal NumericUpDown timeNumericUpDown;
        private Button cancelButton;
    }
}
