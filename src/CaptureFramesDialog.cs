/*
 * Counts frames that the caller's device captures one at a time. Each Capture click asks the
 * device for one frame, and the shown count rises only when that call reports success. Capture is
 * the accept button, so Enter also captures, while Close only cancels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Shown while the device is in single-frame capture mode. Each press of Capture adds one
    /// frame to the capture file; the caller ends the mode when the dialog closes.
    /// </summary>
    public class CaptureFramesDialog : Form
    {
        private VideoCaptureDevice videoCaptureDevice;

        // Frames captured since the last Clear.
        private int framesCaptured;

        private Label framesCapturedLabel;
        private Button captureButton;
        private Button closeButton;

        public CaptureFramesDialog(VideoCaptureDevice videoCaptureDevice)
        {
            InitializeComponent();

            this.videoCaptureDevice = videoCaptureDevice;
        }

        /// <summary>
        /// InitializeComponent leaves the label empty, so call Clear before the dialog is shown.
        /// </summary>
        public void Clear()
        {
            framesCaptured = 0;
            framesCapturedLabel.Text = "Frames captured: 0";
        }

        private void captureButton_Click(object sender, EventArgs e)
        {
            if (videoCaptureDevice.CaptureSingleFrameToFile())
            {
                framesCaptured++;
                framesCapturedLabel.Text = "Frames captured: " + framesCaptured;
            }
        }

        private void InitializeComponent()
        {
            this.framesCapturedLabel = new Label();
            this.captureButton = new Button();
            this.closeButton = new Button();
            this.SuspendLayout();
            // 
            // framesCapturedLabel
            // 
            this.framesCapturedLabel.AutoSize = true;
            this.framesCapturedLabel.Location = new Point(12, 15);
            this.framesCapturedLabel.Name = "framesCapturedLabel";
            // 
            // captureButton
            // 
            this.captureButton.Location = new Point(74, 48);
            this.captureButton.Name = "captureButton";
            this.captureButton.Text = "Capture";
            this.captureButton.Click += new EventHandler(this.captureButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Location = new Point(155, 48);
            this.closeButton.Name = "closeButton";
            this.closeButton.Text = "Close";
            // 
            // CaptureFramesDialog
            // 
            this.AcceptButton = this.captureButton;
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(242, 83);
            this.Controls.Add(this.framesCapturedLabel);
            this.Controls.Add(this.captureButton);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CaptureFramesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Capture Frames To AVI File";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
