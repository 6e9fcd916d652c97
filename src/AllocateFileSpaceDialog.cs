/*
 * The caller loads one size value with SetData before showing the dialog and reads it back with
 * GetData after OK. The spin box holds the value between 1 and 2147.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Asks for the size to reserve for the capture file, in millions of bytes. The caller
    /// multiplies it by 1,000,000 in int arithmetic, so the range stops at 2147.
    /// </summary>
    public class AllocateFileSpaceDialog : Form
    {
        private Label sizeLabel;
        private NumericUpDown sizeNumericUpDown;
        private Button okButton;
        private Button cancelButton;

        public AllocateFileSpaceDialog()
        {
            InitializeComponent();
        }

        public void SetData(int captureFileSize)
        {
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside 1..2147, so a
            // stored size must already lie in that range.
            sizeNumericUpDown.Value = captureFileSize;
        }

        public void GetData(out int captureFileSize)
        {
            captureFileSize = (int)sizeNumericUpDown.Value;
        }

        private void InitializeComponent()
        {
            this.sizeLabel = new Label();
            this.sizeNumericUpDown = new NumericUpDown();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.sizeNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // sizeLabel
            // 
            this.sizeLabel.AutoSize = true;
            this.sizeLabel.Location = new Point(12, 15);
            this.sizeLabel.Name = "sizeLabel";
            this.sizeLabel.Text = "Capture file size (MB):";
            // 
            // sizeNumericUpDown
            // 
            this.sizeNumericUpDown.Location = new Point(150, 12);
            this.sizeNumericUpDown.Minimum = 1;
            this.sizeNumericUpDown.Maximum = 2147;
            this.sizeNumericUpDown.Name = "sizeNumericUpDown";
            this.sizeNumericUpDown.Size = new Size(80, 20);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(74, 48);
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(155, 48);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Text = "Cancel";
            // 
            // AllocateFileSpaceDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(242, 83);
            this.Controls.Add(this.sizeLabel);
            this.Controls.Add(this.sizeNumericUpDown);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AllocateFileSpaceDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Allocate Capture File Space";
            ((System.ComponentModel.ISupportInitialize)(this.sizeNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
