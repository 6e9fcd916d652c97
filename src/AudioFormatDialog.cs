/*
 * Three drop-down lists carry the audio format in and out, and each list is limited to its own
 * fixed items. SetData selects the caller's values, and after OK GetData casts the selections back
 * to their types.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Asks for the audio format: bits per sample, channels and samples per second.
    /// </summary>
    public class AudioFormatDialog : Form
    {
        private Label bitsPerSampleLabel;
        private ComboBox bitsPerSampleComboBox;
        private Label channelsLabel;
        private ComboBox channelsComboBox;
        private Label samplesPerSecondLabel;
        private ComboBox samplesPerSecondComboBox;
        private Button okButton;
        private Button cancelButton;

        public AudioFormatDialog()
        {
            InitializeComponent();
        }

        public void SetData(VideoCaptureDevice.BitsPerSample bitsPerSample, VideoCaptureDevice.WaveChannels waveChannels, int samplesPerSecond)
        {
            bitsPerSampleComboBox.SelectedItem = bitsPerSample;
            channelsComboBox.SelectedItem = waveChannels;
            // Items are matched by Equals against the boxed ints added in InitializeComponent. A
            // rate is shown selected only if it is 11025, 22050 or 44100.
            samplesPerSecondComboBox.SelectedItem = samplesPerSecond;
        }

        public void GetData(out VideoCaptureDevice.BitsPerSample bitsPerSample, out VideoCaptureDevice.WaveChannels waveChannels, out int samplesPerSecond)
        {
            // Each of these is an unboxing cast, so the selected item must be exactly the type
            // that was added to its list.
            bitsPerSample = (VideoCaptureDevice.BitsPerSample)bitsPerSampleComboBox.SelectedItem;
            waveChannels = (VideoCaptureDevice.WaveChannels)channelsComboBox.SelectedItem;
            samplesPerSecond = (int)samplesPerSecondComboBox.SelectedItem;
        }

        private void InitializeComponent()
        {
            this.bitsPerSampleLabel = new Label();
            this.bitsPerSampleComboBox = new ComboBox();
            this.channelsLabel = new Label();
            this.channelsComboBox = new ComboBox();
            this.samplesPerSecondLabel = new Label();
            this.samplesPerSecondComboBox = new ComboBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // bitsPerSampleLabel
            // 
            this.bitsPerSampleLabel.AutoSize = true;
            this.bitsPerSampleLabel.Location = new Point(12, 15);
            this.bitsPerSampleLabel.Name = "bitsPerSampleLabel";
            this.bitsPerSampleLabel.Text = "Bits per sample:";
            // 
            // bitsPerSampleComboBox
            // 
            this.bitsPerSampleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.bitsPerSampleComboBox.Items.AddRange(new object[] {
                VideoCaptureDevice.BitsPerSample.Samples8Bits,
                VideoCaptureDevice.BitsPerSample.Samples16Bits});
            this.bitsPerSampleComboBox.Location = new Point(140, 12);
            this.bitsPerSampleComboBox.Name = "bitsPerSampleComboBox";
            this.bitsPerSampleComboBox.Size = new Size(120, 21);
            // 
            // channelsLabel
            // 
            this.channelsLabel.AutoSize = true;
            this.channelsLabel.Location = new Point(12, 42);
            this.channelsLabel.Name = "channelsLabel";
            this.channelsLabel.Text = "Channels:";
            // 
            // channelsComboBox
            // 
            this.channelsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.channelsComboBox.Items.AddRange(new object[] {
                VideoCaptureDevice.WaveChannels.Mono,
                VideoCaptureDevice.WaveChannels.Stereo});
            this.channelsComboBox.Location = new Point(140, 39);
            this.channelsComboBox.Name = "channelsComboBox";
            this.channelsComboBox.Size = new Size(120, 21);
            // 
            // samplesPerSecondLabel
            // 
            this.samplesPerSecondLabel.AutoSize = true;
            this.samplesPerSecondLabel.Location = new Point(12, 69);
            this.samplesPerSecondLabel.Name = "samplesPerSecondLabel";
            this.samplesPerSecondLabel.Text = "Samples per second:";
            // 
            // samplesPerSecondComboBox
            // 
            this.samplesPerSecondComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.samplesPerSecondComboBox.Items.AddRange(new object[] {
                11025,
                22050,
                44100});
            this.samplesPerSecondComboBox.Location = new Point(140, 66);
            this.samplesPerSecondComboBox.Name = "samplesPerSecondComboBox";
            this.samplesPerSecondComboBox.Size = new Size(120, 21);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(94, 102);
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(175, 102);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Text = "Cancel";
            // 
            // AudioFormatDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(272, 137);
            this.Controls.Add(this.bitsPerSampleLabel);
            this.Controls.Add(this.bitsPerSampleComboBox);
            this.Controls.Add(this.channelsLabel);
            this.Controls.Add(this.channelsComboBox);
            this.Controls.Add(this.samplesPerSecondLabel);
            this.Controls.Add(this.samplesPerSecondComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AudioFormatDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Audio Format";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
