/*
 * Carries a flag and a date-time through a check box and a date picker. SetData loads them before
 * the dialog is shown, and GetData reads them back after OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Asks whether a capture starts by itself at a set time, and that date and time of day.
    /// </summary>
    public class CaptureStartTimeDialog : Form
    {
        private CheckBox useStartTimeCheckBox;
        private DateTimePicker startTimePicker;
        private Button okButton;
        private Button cancelButton;

        public CaptureStartTimeDialog()
        {
            InitializeComponent();
        }

        public void SetData(bool useCaptureStartTime, DateTime captureStartTime)
        {
            useStartTimeCheckBox.Checked = useCaptureStartTime;
            // DateTimePicker throws for a value outside its MinDate..MaxDate range, so the stored
            // time must lie within it.
            startTimePicker.Value = captureStartTime;
        }

        public void GetData(out bool useCaptureStartTime, out DateTime captureStartTime)
        {
            useCaptureStartTime = useStartTimeCheckBox.Checked;
            captureStartTime = startTimePicker.Value;
        }

        private void InitializeComponent()
        {
            this.useStartTimeCheckBox = new CheckBox();
            this.startTimePicker = new DateTimePicker();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // useStartTimeCheckBox
            // 
            this.useStartTimeCheckBox.AutoSize = true;
            this.useStartTimeCheckBox.Location = new Point(12, 12);
            this.useStartTimeCheckBox.Name = "useStartTimeCheckBox";
            this.useStartTimeCheckBox.Text = "Start capturing at:";
            // 
            // startTimePicker
            // 
            this.startTimePicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            this.startTimePicker.Format = DateTimePickerFormat.Custom;
            this.startTimePicker.Location = new Point(12, 38);
            this.startTimePicker.Name = "startTimePicker";
            this.startTimePicker.Size = new Size(218, 20);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(74, 72);
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(155, 72);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Text = "Cancel";
            // 
            // CaptureStartTimeDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(242, 107);
            this.Controls.Add(this.useStartTimeCheckBox);
            this.Controls.Add(this.startTimePicker);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CaptureStartTimeDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Set Capture Start Time";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
