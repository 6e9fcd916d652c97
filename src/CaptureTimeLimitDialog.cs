/*
 * Carries a flag and a limit in seconds. SetData loads the check box and spin box, and GetData
 * reads them after OK. The spin box keeps the limit between 1 and 86400, which is one day.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Asks whether a capture has a time limit, and the limit in seconds.
    /// </summary>
    public class CaptureTimeLimitDialog : Form
    {
        private CheckBox useTimeLimitCheckBox;
        private NumericUpDown timeLimitNumericUpDown;
        private Button okButton;
        private Button cancelButton;

        public CaptureTimeLimitDialog()
        {
            InitializeComponent();
        }

        public void SetData(bool useTimeLimit, int captureTimeLimit)
        {
            useTimeLimitCheckBox.Checked = useTimeLimit;
            // NumericUpDown throws for a stored limit outside 1..86400.
            timeLimitNumericUpDown.Value = captureTimeLimit;
        }

        public void GetData(out bool useTimeLimit, out int captureTimeLimit)
        {
            useTimeLimit = useTimeLimitCheckBox.Checked;
            captureTimeLimit = (int)timeLimitNumericUpDown.Value;
        }

        private void InitializeComponent()
        {
            this.useTimeLimitCheckBox = new CheckBox();
            this.timeLimitNumericUpDown = new NumericUpDown();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.timeLimitNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // useTimeLimitCheckBox
            // 
            this.useTimeLimitCheckBox.AutoSize = true;
            this.useTimeLimitCheckBox.Location = new Point(12, 13);
            this.useTimeLimitCheckBox.Name = "useTimeLimitCheckBox";
            this.useTimeLimitCheckBox.Text = "Time limit (seconds):";
            // 
            // timeLimitNumericUpDown
            // 
            this.timeLimitNumericUpDown.Location = new Point(150, 12);
            this.timeLimitNumericUpDown.Minimum = 1;
            this.timeLimitNumericUpDown.Maximum = 86400;
            this.timeLimitNumericUpDown.Name = "timeLimitNumericUpDown";
            this.timeLimitNumericUpDown.Size = new Size(80, 20);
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
            // CaptureTimeLimitDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(242, 83);
            this.Controls.Add(this.useTimeLimitCheckBox);
            this.Controls.Add(this.timeLimitNumericUpDown);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CaptureTimeLimitDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Set Capture Time Limit";
            ((System.ComponentModel.ISupportInitialize)(this.timeLimitNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
