/*
 * Changes each setting through its dialog the way a user would, then checks both the device and
 * Settings. Every test first arms Answer<T>, whose timer finds the dialog once it shows, runs the
 * callback to fill in controls and presses okButton unless another button is named; only then is
 * the menu item clicked that opens the dialog. The assertions run after Click returns, once the
 * dialog has been answered.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace VideoCapture.Tests
{
    public class DialogTests : Ui
    {
        [Fact]
        public void AllocateCaptureFileSpace()
        {
            Start();

            // 3 in the dialog is stored as 3 and allocates 3,000,000 bytes in the capture file.
            Answer<AllocateFileSpaceDialog>(dialog => Control<NumericUpDown>(dialog, "sizeNumericUpDown").Value = 3);
            Click("allocateCaptureFileSpace");

            Assert.Equal(3, Settings.CaptureFileSize);
            Assert.Equal(3000000, new FileInfo(Settings.CaptureFilePath).Length);
        }

        [Fact]
        public void AudioFormat()
        {
            Start();

            Answer<AudioFormatDialog>(dialog =>
            {
                Control<ComboBox>(dialog, "bitsPerSampleComboBox").SelectedItem = VideoCaptureDevice.BitsPerSample.Samples16Bits;
                Control<ComboBox>(dialog, "channelsComboBox").SelectedItem = VideoCaptureDevice.WaveChannels.Stereo;
                Control<ComboBox>(dialog, "samplesPerSecondComboBox").SelectedItem = 22050;
            });
            Click("audioFormat");

            Assert.Equal(VideoCaptureDevice.BitsPerSample.Samples16Bits, Device.WaveBitsPerSample);
            Assert.Equal(VideoCaptureDevice.WaveChannels.Stereo, Device.WaveNumberOfChannels);
            Assert.Equal(22050, Device.WaveSamplesPerSecond);
            // 16-bit stereo makes blocks of 2 × 2 = 4 bytes, and 22050 × 4 = 88200 bytes a second.
            Assert.Equal(4, Device.WaveBlockAlignmentInBytes);
            Assert.Equal(88200, Device.WaveAverageBytesPerSecond);
            Assert.Equal(VideoCaptureDevice.WaveChannels.Stereo, Settings.WaveChannels);
            Assert.Equal(22050, Settings.SamplesPerSecond);
        }

        [Fact]
        public void PreviewFrameRate()
        {
            Start();

            Answer<PreviewFrameRateDialog>(dialog => Control<NumericUpDown>(dialog, "frameRateNumericUpDown").Value = 10);
            Click("setPreviewFrameRate");

            Assert.Equal(10, Settings.PreviewFrameRate);
        }

        [Fact]
        public void CaptureFrameRate()
        {
            Start();

            Answer<CaptureFrameRateDialog>(dialog => Control<NumericUpDown>(dialog, "frameRateNumericUpDown").Value = 25);
            Click("setCaptureFrameRate");

            // 25 frames a second is 1000000 / 25 = 40000 microseconds between frames.
            Assert.Equal(40000, Device.TimeIntervalBetweenCapturingFramesInMicroseconds);
            Assert.Equal(25, Settings.CaptureFrameRate);
        }

        [Fact]
        public void CancelChangesNothing()
        {
            Start();

            // The value is changed but cancelButton is pressed, so the 15 fps default stays: 66666
            // microseconds, and 15 in Settings.
            Answer<CaptureFrameRateDialog>(dialog => Control<NumericUpDown>(dialog, "frameRateNumericUpDown").Value = 25, "cancelButton");
            Click("setCaptureFrameRate");

            Assert.Equal(1000000 / 15, Device.TimeIntervalBetweenCapturingFramesInMicroseconds);
            Assert.Equal(15, Settings.CaptureFrameRate);
        }

        [Fact]
        public void CaptureStartTimeStartsTheCapture()
        {
            Start();
            // Two seconds ahead, so capture is not yet running when the dialog closes but should
            // begin within the 4000 ms pumped below.
            DateTime startTime = DateTime.Now.AddSeconds(2);

            Answer<CaptureStartTimeDialog>(dialog =>
            {
                Control<CheckBox>(dialog, "useStartTimeCheckBox").Checked = true;
                Control<DateTimePicker>(dialog, "startTimePicker").Value = startTime;
            });
            Click("setCaptureStartTime");

            Assert.True(Settings.UseCaptureStartTime);
            Assert.False(Device.IsCaptureInProgress);
            Assert.True(Pump(() => Device.IsCaptureInProgress, 4000));
            // While the timed capture runs Start stays disabled, and the test stops the capture
            // itself.
            Assert.False(Item("startVideoCapture").Enabled);
            Click("stopVideoCapture");
        }

        [Fact]
        public void CaptureTimeLimitEndsTheCapture()
        {
            Start();

            Answer<CaptureTimeLimitDialog>(dialog =>
            {
                Control<CheckBox>(dialog, "useTimeLimitCheckBox").Checked = true;
                Control<NumericUpDown>(dialog, "timeLimitNumericUpDown").Value = 1;
            });
            Click("setCaptureTimeLimit");
            Assert.True(Device.CaptureTimeLimitEnabled);
            Assert.Equal(1, Device.CaptureTimeLimitInSeconds);

            Click("startVideoCapture");
            Assert.True(Device.IsCaptureInProgress);
            Assert.True(Pump(() => Item("startVideoCapture").Enabled, 3000));
            // A 1-second limit at the default 15 fps ends the capture after exactly 15 frames and
            // enables Start again.
            Assert.Equal(15, Avi.Read(Settings.CaptureFilePath).Frames);
        }

        [Fact]
        public void CaptureFramesToAviFile()
        {
            Start();
            string shown = null;

            Answer<CaptureFramesDialog>(dialog =>
            {
                for (int i = 0; i < 3; i++)
                    Control<Button>(dialog, "captureButton").PerformClick();
                // The label is read inside the callback, before closeButton closes the dialog;
                // three clicks must give three frames in the AVI.
                shown = Control<Label>(dialog, "framesCapturedLabel").Text;
            }, "closeButton");
            Click("captureFramesToAVIFile");

            Assert.Equal("Frames captured: 3", shown);
            Assert.Equal(3, Avi.Read(Settings.CaptureFilePath).Frames);
        }

        [Fact]
        public void About()
        {
            Start();
            string title = null, version = null;

            Answer<AboutBox>(dialog =>
            {
                title = Control<Label>(dialog, "titleLabel").Text;
                version = Control<Label>(dialog, "versionLabel").Text;
            });
            Click("about");

            Assert.Equal("Video Capture", title);
            Assert.Equal("Version 1.0.0.0", version);
        }
    }
}
