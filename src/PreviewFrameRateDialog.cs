/*
 * Carries one frame rate through a spin box held at 1 to 1000: SetData runs before the dialog is
 * shown and GetData after OK. CaptureFrameRateDialog inherits all of this and changes only the
 * name and caption.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Asks for a frame rate in frames per second. The caller divides by it, so it is at least 1.
    /// </summary>
    public class PreviewFrameRateDialog : Form
    {
        private Label frameRateLabel;
        private NumericUpDown frameRateNumericUpDown;
        private Button okButton;
        private Button cancelButton;

        public PreviewFrameRateDialog()
        {
            InitializeComponent();
        }

        public void SetData(int frameRate)
        {
            // NumericUpDown throws for any value outside 1..1000.
            frameRateNumericUpDown.Value = frameRate;
        }

        public void GetData(out int frameRate)
        {
            frameRate = (int)frameRateNumericUpDown.Value;
        }

        private void InitializeComponent()
        {
            this.frameRateLabel = new Label();
            this.frameRateNumericUpDown = new NumericUpDown();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.frameRateNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // frameRateLabel
            // 
            this.frameRateLabel.AutoSize = true;
            this.frameRateLabel.Location = new Point(12, 15);
            this.frameRateLabel.Name = "frameRateLabel";
            this.frameRateLabel.Text = "Frames per second:";
            // 
            // frameRateNumericUpDown
            // 
            this.frameRateNumericUpDown.Location = new Point(150, 12);
            this.frameRateNumericUpDown.Minimum = 1;
            this.frameRateNumericUpDown.Maximum = 1000;
            this.frameRateNumericUpDown.Name = "frameRateNumericUpDown";
            this.frameRateNumericUpDown.Size = new Size(80, 20);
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
            // PreviewFrameRateDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(242, 83);
            this.Controls.Add(this.frameRateLabel);
            this.Controls.Add(this.frameRateNumericUpDown);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreviewFrameRateDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Set Preview Frame Rate";
            ((System.ComponentModel.ISupportInitialize)(this.frameRateNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
