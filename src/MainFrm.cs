/*
 * Runs a main window that drives one VideoCaptureDevice, which draws into a picture box. Menu
 * handlers open the device's own dialogs or the application's dialogs, and each accepted value is
 * written both to the device and to Settings. At construction the capture window is created and
 * connected to driver 0, menu items the hardware reports it cannot support are disabled, and
 * InitializeSettings replays the saved Settings onto the form and the device. A timer polls the
 * device to refresh three status labels and to re-enable the menus while no capture runs. The same
 * timer starts one capture when the scheduled start time arrives.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;

namespace VideoCapture
{
    public class MainFrm : Form
    {
        // Create video capture device.
        private VideoCaptureDevice videoCaptureDevice;

        // Need to capture at specified start time.
        private bool useCaptureStartTime;

        // Specified start time for capturing.
        private DateTime captureStartTime;

        // Already capture at specified start time.
        private bool alreadyCaptureTime;

        /// <summary>
        /// Container that owns the status timer, so Dispose(bool) releases the timer along with the
        /// form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The device draws its video into this picture box. Its size follows
        /// CaptureDeviceWindowChanged, and it is centered inside videoPanel unless Stretch docks it
        /// to fill the panel.
        /// </summary>
        private PictureBox videoPictureBox;
        /// <summary>
        /// Scrolling host for the picture box (AutoScroll is set). A picture larger than the panel
        /// is pinned to its top-left corner by AdjustVideoWindowPlace and can be scrolled.
        /// </summary>
        private Panel videoPanel;
        private StatusStrip statusBar;
        private MenuStrip menuBar;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem captureToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem setCaptureFileToolStripMenuItem;
        private ToolStripMenuItem allocateCaptureFileSpaceToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem videoSourceToolStripMenuItem;
        private ToolStripMenuItem videoFormatToolStripMenuItem;
        private ToolStripMenuItem audioFormatToolStripMenuItem;
        private ToolStripMenuItem videoCompressionToolStripMenuItem;
        private ToolStripMenuItem previewToolStripMenuItem;
        private ToolStripMenuItem overlayToolStripMenuItem;
        private ToolStripMenuItem videoDisplayToolStripMenuItem;
        private ToolStripMenuItem stretchToolStripMenuItem;
        private ToolStripMenuItem setPreviewFrameRateToolStripMenuItem;
        private ToolStripMenuItem setCaptureFrameRateToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem startVideoCaptureToolStripMenuItem;
        private ToolStripMenuItem stopVideoCaptureToolStripMenuItem;
        private ToolStripMenuItem captureAudioToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// One dialog instance is reused for every Set Capture File request, and its title, filter
        /// and file name are reset before each display.
        /// </summary>
        private OpenFileDialog setCaptureFileDialog;
        private ToolStripMenuItem setCaptureTimeLimitToolStripMenuItem;
        private ToolStripMenuItem helpTopicsToolStripMenuItem;
        private ToolStripMenuItem visitWebSiteToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem captureFramesToAVIFileToolStripMenuItem;
        private ToolStripMenuItem captureSingleFrameToClipboardToolStripMenuItem;
        private ToolStripMenuItem captureSingleFrameToDIBFileToolStripMenuItem;
        private ToolStripStatusLabel statusBarLabel;
        private ToolStripMenuItem setDIBFileToolStripMenuItem;
        private OpenFileDialog setDIBFileDialog;
        private ToolStripMenuItem alwaysOnTopToolStripMenuItem;
        private ToolStripStatusLabel recordingToolStripStatusLabel;
        private ToolStripStatusLabel previewingToolStripStatusLabel;
        private ToolStripStatusLabel overlayingToolStripStatusLabel;
        /// <summary>
        /// Polls the device's state on each Tick. It is started only once the device and settings
        /// are ready at the end of the constructor.
        /// </summary>
        private Timer statusUpdatingTimer;
        private ToolStripMenuItem setCaptureStartTimeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;

        /// <summary>
        /// The order of steps matters here. Controls must exist before the device can bind to the
        /// picture box, and the device must exist before InitializeSettings pushes values into it
        /// and before the timer starts polling it.
        /// </summary>
        public MainFrm()
        {
            InitializeComponent();

            // The device is created only after InitializeComponent. Until this line runs the field
            // is null, which is why MainFrm_Resize checks for null.
            videoCaptureDevice = new VideoCaptureDevice(videoPictureBox);
            // The handler is attached before the capture window is created and connected, so it is
            // already in place for any size change those calls report.
            videoCaptureDevice.CaptureDeviceWindowChanged += new VideoCaptureDevice.CaptureDeviceWindowChangedHandler(videoCaptureDevice_CaptureDeviceWindowChanged);
            // Window index 0 and driver index 0 are used; no other driver can be chosen anywhere
            // in this form.
            videoCaptureDevice.CreateCurrentControlCaptureWindow(0);
            videoCaptureDevice.ConnectCaptureWindowToCaptureDriver(0);
            // These settings let a capture start without a confirmation prompt and keep mouse
            // clicks from stopping it. They also run the capture as a background task, so the
            // form's message loop and the timer keep running.
            videoCaptureDevice.CaptureMakeUserHitOKToCapture = false;
            videoCaptureDevice.CaptureAbortLeftMouse = false;
            videoCaptureDevice.CaptureAbortRightMouse = false;
            videoCaptureDevice.CaptureViaBackgroundTask = true;

            // Each guard disables a menu item when the device reports no support for it.
            // EnableOrDisableAfterStart and EnableOrDisableAfterStop repeat the same guards so
            // these items are never turned back on.
            if (!videoCaptureDevice.HasVideoSourceDialog)
            {
                videoSourceToolStripMenuItem.Enabled = false;
            }
            if (!videoCaptureDevice.HasVideoFormatDialog)
            {
                videoFormatToolStripMenuItem.Enabled = false;
            }
            if (!videoCaptureDevice.HasVideoSourceDialog)
            {
                videoCompressionToolStripMenuItem.Enabled = false;
            }
            if (!videoCaptureDevice.HasVideoDisplayDialog)
            {
                videoDisplayToolStripMenuItem.Enabled = false;
            }
            if (!videoCaptureDevice.IsAudioHardwarePresent)
            {
                audioFormatToolStripMenuItem.Enabled = false;   
            }
            if (!videoCaptureDevice.CanDeviceOverlay)
            {
                overlayToolStripMenuItem.Enabled = false;
            }

            // At startup no capture is running, so only Start is offered.
            stopVideoCaptureToolStripMenuItem.Enabled = false;

            // Set default settings.
            InitializeSettings();

            // Start status updating.
            statusUpdatingTimer.Start();
        }

        /// <summary>
        /// Copies saved Settings onto the form and the device. Frame rates are turned into
        /// intervals by integer division: a preview rate of 15 gives 1000 / 15 = 66 ms, and a
        /// capture rate of 30 gives 1000000 / 30 = 33333 microseconds. A stored rate of 0 would
        /// throw DivideByZeroException here.
        /// </summary>
        private void InitializeSettings()
        {
            // Window size.
            Size = Settings.Size;
            // Window location.
            Location = Settings.Location;

            // Always on top.
            alwaysOnTopToolStripMenuItem.Checked = Settings.AlwaysOnTop;
            // The menu check mark and the form's TopMost flag are set from the same value, so the
            // two start out in agreement.
            TopMost = Settings.AlwaysOnTop;

            // Start time.
            useCaptureStartTime = Settings.UseCaptureStartTime;
            // Only the fields are set here. alreadyCaptureTime keeps its default of false, so a
            // saved start time that falls within the next tick window can still trigger a capture.
            captureStartTime = Settings.CaptureStartTime;

            // Preview.
            previewToolStripMenuItem.Checked = Settings.Preview;
            // Preview and overlay are applied one after the other from Settings. The click
            // handlers keep at most one of the two checked, and the saved values come from those
            // handlers.
            videoCaptureDevice.SetPreviewMode(Settings.Preview);

            // Overlay.
            overlayToolStripMenuItem.Checked = Settings.Overlay;
            videoCaptureDevice.SetOverlayMode(Settings.Overlay);

            // Stretch.
            stretchToolStripMenuItem.Checked = Settings.Stretch;
            // Fill lets the picture box take the panel's whole area. None returns it to the size
            // reported by the device, and the event handler then centers it.
            if (Settings.Stretch)
            {
                videoPictureBox.Dock = DockStyle.Fill;
            }
            else
            {
                videoPictureBox.Dock = DockStyle.None;
            }
            videoCaptureDevice.StretchPreviewToCaptureWindow(Settings.Stretch);
            // Called after both the Dock change and the stretch flag, so the device sizes its
            // window against the final layout.
            videoCaptureDevice.AdjustCaptureWindowSize();

            // Capture audio.
            captureAudioToolStripMenuItem.Checked = Settings.CaptureAudio;
            videoCaptureDevice.CaptureAudio = Settings.CaptureAudio;

            // File to be capturing.
            videoCaptureDevice.CaptureFileName = Settings.CaptureFilePath;

            // Audio format options.
            videoCaptureDevice.WaveBitsPerSample = Settings.BitsPerSample;
            videoCaptureDevice.WaveNumberOfChannels = Settings.WaveChannels;
            videoCaptureDevice.WaveSamplesPerSecond = Settings.SamplesPerSecond;

            // Time limit.
            videoCaptureDevice.CaptureTimeLimitEnabled = Settings.UseCaptureTimeLimit;
            // The limit in seconds is stored even when the limit is disabled, so turning it on
            // later reuses the saved number.
            videoCaptureDevice.CaptureTimeLimitInSeconds = Settings.CaptureTimeLimit;

            // Preview frame rate.
            videoCaptureDevice.SetTimeIntervalBetweenPreviewFramesInMilliseconds((short)(1000 / Settings.PreviewFrameRate));

            // Capture frame rate.
            videoCaptureDevice.TimeIntervalBetweenCapturingFramesInMicroseconds = 1000000 / Settings.CaptureFrameRate;
        }

        /// <summary>
        /// Locks every setting that must not change during a capture and enables only Stop.
        /// Hardware-dependent items are touched only when the hardware supports them, because
        /// otherwise they are already disabled.
        /// </summary>
        private void EnableOrDisableAfterStart()
        {
            setCaptureFileToolStripMenuItem.Enabled = false;
            allocateCaptureFileSpaceToolStripMenuItem.Enabled = false;
            setDIBFileToolStripMenuItem.Enabled = false;

            if (videoCaptureDevice.HasVideoSourceDialog)
            {
                videoSourceToolStripMenuItem.Enabled = false;
            }
            if (videoCaptureDevice.HasVideoFormatDialog)
            {
                videoFormatToolStripMenuItem.Enabled = false;
            }
            if (videoCaptureDevice.HasVideoSourceDialog)
            {
                videoCompressionToolStripMenuItem.Enabled = false;
            }
            if (videoCaptureDevice.HasVideoDisplayDialog)
            {
                videoDisplayToolStripMenuItem.Enabled = false;
            }
            if (videoCaptureDevice.IsAudioHardwarePresent)
            {
                audioFormatToolStripMenuItem.Enabled = false;
            }

            // Preview, overlay and stretch change the capture window, so they are locked while
            // recording.
            setPreviewFrameRateToolStripMenuItem.Enabled = false;
            previewToolStripMenuItem.Enabled = false;  

            if (videoCaptureDevice.CanDeviceOverlay)
            {
                overlayToolStripMenuItem.Enabled = false;   
            }

            stretchToolStripMenuItem.Enabled = false;

            // Start and Stop are always set to opposite states, so exactly one of them is
            // clickable.
            startVideoCaptureToolStripMenuItem.Enabled = false;
            stopVideoCaptureToolStripMenuItem.Enabled = true;

            setCaptureFrameRateToolStripMenuItem.Enabled = false;
            setCaptureStartTimeToolStripMenuItem.Enabled = false;
            setCaptureTimeLimitToolStripMenuItem.Enabled = false;
            captureAudioToolStripMenuItem.Enabled = false;

            captureFramesToAVIFileToolStripMenuItem.Enabled = false;
            captureSingleFrameToClipboardToolStripMenuItem.Enabled = false;
            captureSingleFrameToDIBFileToolStripMenuItem.Enabled = false;   
        }

        /// <summary>
        /// Reverses EnableOrDisableAfterStart item by item, using the same hardware guards. It is
        /// also called on every timer tick while no capture is in progress.
        /// </summary>
        private void EnableOrDisableAfterStop()
        {
            setCaptureFileToolStripMenuItem.Enabled = true;
            allocateCaptureFileSpaceToolStripMenuItem.Enabled = true;
            setDIBFileToolStripMenuItem.Enabled = true;

            // Items for hardware the device lacks stay disabled because the guard skips them.
            if (videoCaptureDevice.HasVideoSourceDialog)
            {
                videoSourceToolStripMenuItem.Enabled = true;
            }
            if (videoCaptureDevice.HasVideoFormatDialog)
            {
                videoFormatToolStripMenuItem.Enabled = true;
            }
            if (videoCaptureDevice.HasVideoSourceDialog)
            {
                videoCompressionToolStripMenuItem.Enabled = true;
            }
            if (videoCaptureDevice.HasVideoDisplayDialog)
            {
                videoDisplayToolStripMenuItem.Enabled = true;
            }
            if (videoCaptureDevice.IsAudioHardwarePresent)
            {
                audioFormatToolStripMenuItem.Enabled = true;
            }

            setPreviewFrameRateToolStripMenuItem.Enabled = true;
            previewToolStripMenuItem.Enabled = true;

            if (videoCaptureDevice.CanDeviceOverlay)
            {
                overlayToolStripMenuItem.Enabled = true; 
            }

            stretchToolStripMenuItem.Enabled = true;

            startVideoCaptureToolStripMenuItem.Enabled = true;
            stopVideoCaptureToolStripMenuItem.Enabled = false;

            setCaptureFrameRateToolStripMenuItem.Enabled = true;
            setCaptureStartTimeToolStripMenuItem.Enabled = true;
            setCaptureTimeLimitToolStripMenuItem.Enabled = true;
            captureAudioToolStripMenuItem.Enabled = true;
            
            captureFramesToAVIFileToolStripMenuItem.Enabled = true;
            captureSingleFrameToClipboardToolStripMenuItem.Enabled = true;
            captureSingleFrameToDIBFileToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Picks the AVI file that captures are written to. Cancelling the dialog leaves both the
        /// device and Settings unchanged.
        /// </summary>
        private void setCaptureFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Show set capture file dialog.
            setCaptureFileDialog.Title = "Set Capture File";
            setCaptureFileDialog.Filter = "Audio Video Interleaved (*.avi)|*.avi";
            setCaptureFileDialog.AddExtension = true;
            // CheckFileExists is false so that a new, not yet existing file name can be entered
            // for a capture.
            setCaptureFileDialog.CheckFileExists = false;
            setCaptureFileDialog.FileName = Settings.CaptureFilePath;

            // If OK.            
            DialogResult result = setCaptureFileDialog.ShowDialog();
            // The device and Settings receive the same path, so the choice is restored by
            // InitializeSettings at the next start.
            if (result == DialogResult.OK)
            {
                videoCaptureDevice.CaptureFileName = setCaptureFileDialog.FileName;             

                Settings.CaptureFilePath = setCaptureFileDialog.FileName;
            }
        }

        /// <summary>
        /// Asks for a size, pre-filled from Settings, and passes it to the device to reserve file
        /// space ahead of capturing.
        /// </summary>
        private void allocateCaptureFileSpaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AllocateFileSpaceDialog dialog = new AllocateFileSpaceDialog();
            dialog.SetData(Settings.CaptureFileSize);              

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                int captureFileSize;
                dialog.GetData(out captureFileSize);

                // The dialog value is multiplied by 1,000,000 in int arithmetic. For example, 50
                // becomes 50,000,000, while any value above 2147 exceeds the int range.
                videoCaptureDevice.AllocateSpaceForCaptureFile(captureFileSize * 1000000);

                Settings.CaptureFileSize = captureFileSize;
            }
        }

        /// <summary>
        /// Only Settings.DIBFilePath is updated here. The path is read later, when a single frame
        /// is saved to a DIB file.
        /// </summary>
        private void setDIBFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Show set DIB file dialog.
            setDIBFileDialog.Title = "Set DIB File";
            setDIBFileDialog.Filter = "Bitmap Files (*.bmp)|*.bmp";
            setDIBFileDialog.AddExtension = true;
            setDIBFileDialog.CheckFileExists = false;
            setDIBFileDialog.FileName = Settings.DIBFilePath;

            // If OK.            
            DialogResult result = setDIBFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Cancelling leaves the previous path, or the designer default, in place.
                Settings.DIBFilePath = setDIBFileDialog.FileName;
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing the main form ends the program and raises FormClosed, which frees the
            // device; Mono's Application.Exit disposes the form without raising FormClosed.
            Close();
        }

        /// <summary>
        /// Opens the device's own source dialog. The menu item was disabled in the constructor if
        /// HasVideoSourceDialog is false.
        /// </summary>
        private void videoSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            videoCaptureDevice.ShowVideoSourceDialog();
        }

        private void videoFormatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            videoCaptureDevice.ShowVideoFormatDialog();
        }

        private void videoCompressionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            videoCaptureDevice.ShowVideoCompressionDialog();
        }

        private void videoDisplayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            videoCaptureDevice.ShowVideoDisplayDialog();
        }

        /// <summary>
        /// The dialog is pre-filled from Settings, not from the device, so both must stay in step.
        /// Every path below writes the same three values to each.
        /// </summary>
        private void audioFormatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AudioFormatDialog dialog = new AudioFormatDialog();
            dialog.SetData(Settings.BitsPerSample, Settings.WaveChannels, Settings.SamplesPerSecond);

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                VideoCaptureDevice.BitsPerSample bitsPerSample;
                VideoCaptureDevice.WaveChannels waveChannels;
                int samplesPerSecond;

                // All three values are read at once through out parameters, and only after the
                // user confirms with OK.
                dialog.GetData(out bitsPerSample, out waveChannels, out samplesPerSecond);

                videoCaptureDevice.WaveBitsPerSample = bitsPerSample;
                videoCaptureDevice.WaveNumberOfChannels = waveChannels;
                videoCaptureDevice.WaveSamplesPerSecond = samplesPerSecond;

                // Saved so that InitializeSettings applies the same wave format at the next start.
                Settings.BitsPerSample = bitsPerSample;
                Settings.WaveChannels = waveChannels;
                Settings.SamplesPerSecond = samplesPerSecond;
            }
        }

        /// <summary>
        /// The dialog works in frames per second, while the device takes the gap between preview
        /// frames in milliseconds.
        /// </summary>
        private void setPreviewFrameRateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PreviewFrameRateDialog dialog = new PreviewFrameRateDialog();
            dialog.SetData(Settings.PreviewFrameRate);

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                int frameRate;
                dialog.GetData(out frameRate);

                // For example, 25 fps gives 1000 / 25 = 40 ms. Integer division drops fractions,
                // so 30 fps gives 33 ms. The cast to short fits every rate of 1 or more, and a
                // rate of 0 throws.
                videoCaptureDevice.SetTimeIntervalBetweenPreviewFramesInMilliseconds((short)(1000 / frameRate));

                Settings.PreviewFrameRate = frameRate;
            }
        }

        /// <summary>
        /// Preview and overlay act as an exclusive pair of check marks. Clicking Preview while
        /// Overlay is on switches to Preview; otherwise the click toggles Preview on or off.
        /// </summary>
        private void previewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // If mode is current overlay, change mode to preview.
            if (overlayToolStripMenuItem.Checked)
            {
                // Overlay is cleared before Preview is set, so the two are never both checked.
                overlayToolStripMenuItem.Checked = false;
                previewToolStripMenuItem.Checked = true;
            }
            else
            {
                // Check it or not.
                previewToolStripMenuItem.Checked = !previewToolStripMenuItem.Checked;
            }

            // Preview or not.
            videoCaptureDevice.SetPreviewMode(previewToolStripMenuItem.Checked);

            // Both flags are saved because this click may have cleared Overlay.
            Settings.Preview = previewToolStripMenuItem.Checked;
            Settings.Overlay = overlayToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Mirrors previewToolStripMenuItem_Click with the roles swapped: an active Preview is
        /// replaced by Overlay, and otherwise Overlay toggles.
        /// </summary>
        private void overlayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // If mode is current preview, change mode to overlay.
            if (previewToolStripMenuItem.Checked)
            {
                previewToolStripMenuItem.Checked = false;
                overlayToolStripMenuItem.Checked = true;
            }
            else
            {
                // Check it or not.
                overlayToolStripMenuItem.Checked = !overlayToolStripMenuItem.Checked;
            }

            // Overlay or not.
            videoCaptureDevice.SetOverlayMode(overlayToolStripMenuItem.Checked);

            // Both flags are saved because this click may have cleared Preview.
            Settings.Overlay = overlayToolStripMenuItem.Checked;
            Settings.Preview = previewToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Toggles stretch mode and applies it to both the layout and the device, in the same order
        /// that InitializeSettings uses.
        /// </summary>
        private void stretchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Check it or not.
            stretchToolStripMenuItem.Checked = !stretchToolStripMenuItem.Checked;

            // If stretch mode true, picture box dock is fill.
            if (stretchToolStripMenuItem.Checked)
            {
                videoPictureBox.Dock = DockStyle.Fill;
            }
            // Else picture is in center of panel.
            else
            {
                videoPictureBox.Dock = DockStyle.None;
            }
            // The device is told about stretch only after Dock changes, so AdjustCaptureWindowSize
            // measures the new layout.
            videoCaptureDevice.StretchPreviewToCaptureWindow(stretchToolStripMenuItem.Checked);
            videoCaptureDevice.AdjustCaptureWindowSize();

            Settings.Stretch = stretchToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Toggles whether the form stays above other windows and saves the choice for the next
        /// start.
        /// </summary>
        private void alwaysOnTopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Check it or not.
            alwaysOnTopToolStripMenuItem.Checked = !alwaysOnTopToolStripMenuItem.Checked;

            // If true, put window and all windows above others.
            TopMost = alwaysOnTopToolStripMenuItem.Checked;

            Settings.AlwaysOnTop = alwaysOnTopToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Menus are locked before the capture starts. If the device does not report a capture in
        /// progress, the next timer tick unlocks them again.
        /// </summary>
        private void startCaptureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EnableOrDisableAfterStart();

            videoCaptureDevice.StartCapturingAudioVideoToFile();
        }

        /// <summary>
        /// Menus are unlocked first, and then the running capture is aborted on the device.
        /// </summary>
        private void stopCaptureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EnableOrDisableAfterStop();

            videoCaptureDevice.AbortCapturingAudioVideo();
        }

        /// <summary>
        /// Converts frames per second into the microsecond interval the device expects. For
        /// example, 30 gives 1000000 / 30 = 33333 µs, and 0 would throw.
        /// </summary>
        private void setCaptureFrameRateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CaptureFrameRateDialog dialog = new CaptureFrameRateDialog();
            dialog.SetData(Settings.CaptureFrameRate);

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                int frameRate;
                dialog.GetData(out frameRate);

                videoCaptureDevice.TimeIntervalBetweenCapturingFramesInMicroseconds = 1000000 / frameRate;

                Settings.CaptureFrameRate = frameRate;
            }
        }

        /// <summary>
        /// Sets the scheduled start. Here the form's own fields are replaced directly, because
        /// statusUpdatingTimer_Tick reads them rather than Settings.
        /// </summary>
        private void setCaptureStartTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Set start time of capture.
            CaptureStartTimeDialog dialog = new CaptureStartTimeDialog();
            dialog.SetData(Settings.UseCaptureStartTime, Settings.CaptureStartTime);

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Both fields are filled through out parameters only when the user confirms with
                // OK.
                dialog.GetData(out useCaptureStartTime, out captureStartTime);
                // Now the new start time can start a capture again.
                alreadyCaptureTime = false;

                Settings.UseCaptureStartTime = useCaptureStartTime;
                Settings.CaptureStartTime = captureStartTime;
            }
        }

        /// <summary>
        /// The dialog reports whether a time limit is used and how many seconds it lasts. Both
        /// values go to the device and to Settings together.
        /// </summary>
        private void setCaptureTimeLimitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CaptureTimeLimitDialog dialog = new CaptureTimeLimitDialog();
            dialog.SetData(Settings.UseCaptureTimeLimit, Settings.CaptureTimeLimit);

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                bool useTimeLimit;
                int captureTimeLimit;
                dialog.GetData(out useTimeLimit, out captureTimeLimit);

                videoCaptureDevice.CaptureTimeLimitEnabled = useTimeLimit;
                videoCaptureDevice.CaptureTimeLimitInSeconds = captureTimeLimit;

                Settings.UseCaptureTimeLimit = useTimeLimit;
                Settings.CaptureTimeLimit = captureTimeLimit;
            }
        }

        /// <summary>
        /// Toggles whether audio is recorded alongside video and stores the choice for the next
        /// start.
        /// </summary>
        private void captureAudioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Check it or not.
            captureAudioToolStripMenuItem.Checked = !captureAudioToolStripMenuItem.Checked;

            // If true, capture audio together with video.
            videoCaptureDevice.CaptureAudio = captureAudioToolStripMenuItem.Checked;

            Settings.CaptureAudio = captureAudioToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Puts the device into single-frame mode, then shows the frames dialog, which is given the
        /// device to drive.
        /// </summary>
        private void captureSingleFrameToAVIFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Set capturing mode. 
            videoCaptureDevice.SetSingleFrameCapturingMode();           

            // Open dialog.
            CaptureFramesDialog dialog = new CaptureFramesDialog(videoCaptureDevice);

            // Resets the dialog's state before it is shown.
            dialog.Clear();
            // ShowDialog blocks, so single-frame mode stays on until the dialog closes and is then
            // cancelled on the line below.
            dialog.ShowDialog();

            // Cancel capturing mode.
            videoCaptureDevice.CancelSingleFrameCapturingMode();                       
        }

        /// <summary>
        /// First grabs and shows one current frame, then copies that frame to the clipboard;
        /// reversing the two calls would copy whatever frame was previously held.
        /// </summary>
        private void captureSingleFrameToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            videoCaptureDevice.RetrieveAndShowSingleFrameOverlayPreviewNotAltered();

            videoCaptureDevice.CaptureSingleFrameToClipboard();
        }

        /// <summary>
        /// The same grab-then-use order as the clipboard handler, except the frame is written to
        /// the path chosen through Set DIB File.
        /// </summary>
        private void captureSingleFrameToDIBFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Retrieve a DIB from the overlay window.
            videoCaptureDevice.RetrieveAndShowSingleFrameOverlayPreviewNotAltered();

            // The path comes from Settings, so the designer default file name is not used unless
            // Settings holds it.
            videoCaptureDevice.SaveCurrentFrameToDIBFile(Settings.DIBFilePath);
        }

        /// <summary>
        /// Opens the help file from the application's startup folder through the shell, which picks
        /// the program associated with that file type.
        /// </summary>
        private void helpTopicsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(Application.StartupPath + "\\GaltaRexVideoCapture.chm");
        }

        /// <summary>
        /// The shell opens the address in the default browser.
        /// </summary>
        private void visitWebSiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.galtarex.com");
        }

        /// <summary>
        /// Shows the about box modally; nothing is read back from it.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox dialog = new AboutBox();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Saves the form's position only in the normal state, so minimizing or maximizing never
        /// overwrites the restore position.
        /// </summary>
        private void MainFrm_LocationChanged(object sender, EventArgs e)
        {
            // Start position must not be minimaze or maximize.
            if (WindowState == FormWindowState.Normal)
            {
                // InitializeComponent sets StartPosition to Manual, so this saved location is
                // honored when InitializeSettings assigns it at startup.
                Settings.Location = Location;
            }
        }

        /// <summary>
        /// Keeps the capture window sized to the form and saves the size only in the normal state.
        /// </summary>
        private void MainFrm_Resize(object sender, EventArgs e)
        {
            // A form scaled inside InitializeComponent resizes before the device exists; that
            // size is not the user's, so it is not saved either.
            if (videoCaptureDevice == null)
                return;

            // Resizes the device's window for the new panel size.
            videoCaptureDevice.AdjustCaptureWindowSize();

            // Window size must not be minimaze or maximize.
            if (WindowState == FormWindowState.Normal)
            {
                Settings.Size = Size;
            }
        }

        /// <summary>
        /// Releases the device when the form closes. exitToolStripMenuItem_Click relies on reaching
        /// this handler through Close.
        /// </summary>
        private void MainFrm_FormClosed(object sender, FormClosedEventArgs e)
        {           
            // Bye! Release all resources.
            videoCaptureDevice.FreeAllResources();

            // Collect the garbage.
            GC.Collect();
        }

        /// <summary>
        /// Raised by the device when its window size changes. The picture box takes that size and
        /// is then centered again.
        /// </summary>
        private void videoCaptureDevice_CaptureDeviceWindowChanged(object sender, CaptureDeviceWindowChangedEventArgs e)
        {
            // Set the picture box.
            videoPictureBox.Width = e.Size.Width;
            videoPictureBox.Height = e.Size.Height;

            // Centering must follow the size change, because the offsets depend on the picture
            // box's new width and height.
            AdjustVideoWindowPlace();
        }        

        /// <summary>
        /// Centers the picture box in the panel. For example, a panel 460 wide with a picture 219
        /// wide gives Left = (460 − 219) / 2 = 120. If the picture is wider than the panel, the
        /// negative value is clamped to 0 so the picture's edge stays reachable by scrolling.
        /// </summary>
        private void AdjustVideoWindowPlace()
        {
            // Horizontal center.
            videoPictureBox.Left = Math.Max(0, (videoPanel.Width - videoPictureBox.Width) / 2);

            // Vertical center.
            videoPictureBox.Top = Math.Max(0, (videoPanel.Height - videoPictureBox.Height) / 2);
        }

        /// <summary>
        /// Runs on every timer tick, at the WinForms default of 100 ms since no Interval is set. It
        /// refreshes three labels from the device's flags, then checks the scheduled start.
        /// </summary>
        private void statusUpdatingTimer_Tick(object sender, EventArgs e)
        {
            // Get and set status.
            if (videoCaptureDevice.IsCaptureInProgress)
            {
                // Each label pairs a text with an image from the project's resources; the gray
                // image marks the idle state of all three.
                recordingToolStripStatusLabel.Text = "Recording...";
                recordingToolStripStatusLabel.Image = Properties.Resources.ledyellow;
            }
            else
            {
                recordingToolStripStatusLabel.Text = "Not recording";
                recordingToolStripStatusLabel.Image = Properties.Resources.ledgray;
                // This runs on every tick while no capture is running. It re-enables the menus
                // after a capture ends by time limit or by the device, not only after Stop.
                EnableOrDisableAfterStop();
            }
            // Preview and overlay are read back from the device rather than from the menu checks,
            // so the labels show what the device is actually doing.
            if (videoCaptureDevice.IsNowPreviewingVideo)
            {
                previewingToolStripStatusLabel.Text = "Previewing...";
                previewingToolStripStatusLabel.Image = Properties.Resources.ledred;
            }
            else
            {
                previewingToolStripStatusLabel.Text = "Not previewing";
                previewingToolStripStatusLabel.Image = Properties.Resources.ledgray;
            }
            if (videoCaptureDevice.IsNowOverlayingVideo)
            {
                overlayingToolStripStatusLabel.Text = "Overlaying...";
                overlayingToolStripStatusLabel.Image = Properties.Resources.ledgreen;
            }
            else
            {
                overlayingToolStripStatusLabel.Text = "Not overlaying...";
                overlayingToolStripStatusLabel.Image = Properties.Resources.ledgray;
            }

            // Timer.
            TimeSpan timeSpan = captureStartTime.Subtract(DateTime.Now);
            // Whole seconds between the start time and now, ignoring direction. All TimeSpan parts
            // share one sign, so their sum is exact before Abs. For example, 0.6 s before the
            // start gives 0 and triggers; 1.5 s after gives |−1| = 1 and does not.
            int timerValue = Math.Abs(timeSpan.Days * 24 * 3600 + timeSpan.Hours * 3600 + timeSpan.Minutes * 60 + timeSpan.Seconds);

            // A scheduled capture starts only within about one second of the start time, only once
            // per start time, and only when none is running. If no tick falls inside that window,
            // the scheduled capture does not start.
            if (!alreadyCaptureTime 
                && (timerValue < 1) 
                && !videoCaptureDevice.IsCaptureInProgress 
                && useCaptureStartTime)
            {
                // Menus are locked first, just as a manual Start locks them.
                EnableOrDisableAfterStart();

                // Start capture.
                videoCaptureDevice.StartCapturingAudioVideoToFile();

                // Do not need recapture at start time while during captureing.
                alreadyCaptureTime = true;
            }
        }

        /// <summary>
        /// Disposes the designer's components, including the status timer, before the base form
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: a panel holding the picture box under the menu bar, a status
        /// strip with three state labels, the four menus, the two file dialogs and the timer. It
        /// also wires every Click, Tick, Resize, LocationChanged and FormClosed handler.
        /// StartPosition Manual lets the saved Location take effect.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrm));
            this.videoPictureBox = new PictureBox();
            this.videoPanel = new Panel();
            this.statusBar = new StatusStrip();
            this.statusBarLabel = new ToolStripStatusLabel();
            this.recordingToolStripStatusLabel = new ToolStripStatusLabel();
            this.previewingToolStripStatusLabel = new ToolStripStatusLabel();
            this.overlayingToolStripStatusLabel = new ToolStripStatusLabel();
            this.menuBar = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.setCaptureFileToolStripMenuItem = new ToolStripMenuItem();
            this.allocateCaptureFileSpaceToolStripMenuItem = new ToolStripMenuItem();
            this.setDIBFileToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.optionsToolStripMenuItem = new ToolStripMenuItem();
            this.videoSourceToolStripMenuItem = new ToolStripMenuItem();
            this.videoFormatToolStripMenuItem = new ToolStripMenuItem();
            this.videoCompressionToolStripMenuItem = new ToolStripMenuItem();
            this.videoDisplayToolStripMenuItem = new ToolStripMenuItem();
            this.audioFormatToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.setPreviewFrameRateToolStripMenuItem = new ToolStripMenuItem();
            this.previewToolStripMenuItem = new ToolStripMenuItem();
            this.overlayToolStripMenuItem = new ToolStripMenuItem();
            this.stretchToolStripMenuItem = new ToolStripMenuItem();
            this.alwaysOnTopToolStripMenuItem = new ToolStripMenuItem();
            this.captureToolStripMenuItem = new ToolStripMenuItem();
            this.startVideoCaptureToolStripMenuItem = new ToolStripMenuItem();
            this.stopVideoCaptureToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.setCaptureFrameRateToolStripMenuItem = new ToolStripMenuItem();
            this.setCaptureStartTimeToolStripMenuItem = new ToolStripMenuItem();
            this.setCaptureTimeLimitToolStripMenuItem = new ToolStripMenuItem();
            this.captureAudioToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.captureFramesToAVIFileToolStripMenuItem = new ToolStripMenuItem();
            this.captureSingleFrameToClipboardToolStripMenuItem = new ToolStripMenuItem();
            this.captureSingleFrameToDIBFileToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.helpTopicsToolStripMenuItem = new ToolStripMenuItem();
            this.visitWebSiteToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.setCaptureFileDialog = new OpenFileDialog();
            this.setDIBFileDialog = new OpenFileDialog();
            this.statusUpdatingTimer = new Timer(this.components);
            this.toolStripSeparator4 = new ToolStripSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.videoPictureBox)).BeginInit();
            this.videoPanel.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.menuBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // videoPictureBox
            // 
            this.videoPictureBox.Location = new Point(0, 0);
            this.videoPictureBox.Margin = new Padding(0);
            this.videoPictureBox.Name = "videoPictureBox";
            this.videoPictureBox.Size = new Size(219, 191);
            this.videoPictureBox.TabIndex = 1;
            this.videoPictureBox.TabStop = false;
            // 
            // videoPanel
            // 
            this.videoPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.videoPanel.AutoScroll = true;
            this.videoPanel.Controls.Add(this.videoPictureBox);
            this.videoPanel.Location = new Point(0, 24);
            this.videoPanel.Margin = new Padding(0);
            this.videoPanel.Name = "videoPanel";
            this.videoPanel.Size = new Size(460, 347);
            this.videoPanel.TabIndex = 2;
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new ToolStripItem[] {
                this.statusBarLabel,
                this.recordingToolStripStatusLabel,
                this.previewingToolStripStatusLabel,
                this.overlayingToolStripStatusLabel});
            this.statusBar.Location = new Point(0, 371);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new Size(460, 22);
            this.statusBar.TabIndex = 3;
            this.statusBar.Text = "statusStrip1";
            // 
            // statusBarLabel
            // 
            this.statusBarLabel.Name = "statusBarLabel";
            this.statusBarLabel.Size = new Size(0, 17);
            // 
            // recordingToolStripStatusLabel
            // 
            this.recordingToolStripStatusLabel.ImageScaling = ToolStripItemImageScaling.None;
            this.recordingToolStripStatusLabel.Name = "recordingToolStripStatusLabel";
            this.recordingToolStripStatusLabel.Size = new Size(0, 17);
            // 
            // previewingToolStripStatusLabel
            // 
            this.previewingToolStripStatusLabel.ImageScaling = ToolStripItemImageScaling.None;
            this.previewingToolStripStatusLabel.Name = "previewingToolStripStatusLabel";
            this.previewingToolStripStatusLabel.Size = new Size(0, 17);
            // 
            // overlayingToolStripStatusLabel
            // 
            this.overlayingToolStripStatusLabel.ImageScaling = ToolStripItemImageScaling.None;
            this.overlayingToolStripStatusLabel.Name = "overlayingToolStripStatusLabel";
            this.overlayingToolStripStatusLabel.Size = new Size(0, 17);
            // 
            // menuBar
            // 
            this.menuBar.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.optionsToolStripMenuItem,
                this.captureToolStripMenuItem,
                this.helpToolStripMenuItem});
            this.menuBar.Location = new Point(0, 0);
            this.menuBar.Name = "menuBar";
            this.menuBar.Size = new Size(460, 24);
            this.menuBar.TabIndex = 4;
            this.menuBar.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.setCaptureFileToolStripMenuItem,
                this.allocateCaptureFileSpaceToolStripMenuItem,
                this.setDIBFileToolStripMenuItem,
                this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // setCaptureFileToolStripMenuItem
            // 
            this.setCaptureFileToolStripMenuItem.Name = "setCaptureFileToolStripMenuItem";
            this.setCaptureFileToolStripMenuItem.Size = new Size(205, 22);
            this.setCaptureFileToolStripMenuItem.Text = "Set Capture File";
            this.setCaptureFileToolStripMenuItem.Click += new EventHandler(this.setCaptureFileToolStripMenuItem_Click);
            // 
            // allocateCaptureFileSpaceToolStripMenuItem
            // 
            this.allocateCaptureFileSpaceToolStripMenuItem.Name = "allocateCaptureFileSpaceToolStripMenuItem";
            this.allocateCaptureFileSpaceToolStripMenuItem.Size = new Size(205, 22);
            this.allocateCaptureFileSpaceToolStripMenuItem.Text = "Allocate Capture File Space";
            this.allocateCaptureFileSpaceToolStripMenuItem.Click += new EventHandler(this.allocateCaptureFileSpaceToolStripMenuItem_Click);
            // 
            // setDIBFileToolStripMenuItem
            // 
            this.setDIBFileToolStripMenuItem.Name = "setDIBFileToolStripMenuItem";
            this.setDIBFileToolStripMenuItem.Size = new Size(205, 22);
            this.setDIBFileToolStripMenuItem.Text = "Set DIB File";
            this.setDIBFileToolStripMenuItem.Click += new EventHandler(this.setDIBFileToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(205, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.videoSourceToolStripMenuItem,
                this.videoFormatToolStripMenuItem,
                this.videoCompressionToolStripMenuItem,
                this.videoDisplayToolStripMenuItem,
                this.audioFormatToolStripMenuItem,
                this.toolStripSeparator1,
                this.setPreviewFrameRateToolStripMenuItem,
                this.previewToolStripMenuItem,
                this.overlayToolStripMenuItem,
                this.stretchToolStripMenuItem,
                this.alwaysOnTopToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new Size(56, 20);
            this.optionsToolStripMenuItem.Text = "Options";
            // 
            // videoSourceToolStripMenuItem
            // 
            this.videoSourceToolStripMenuItem.Name = "videoSourceToolStripMenuItem";
            this.videoSourceToolStripMenuItem.Size = new Size(190, 22);
            this.videoSourceToolStripMenuItem.Text = "Video Source";
            this.videoSourceToolStripMenuItem.Click += new EventHandler(this.videoSourceToolStripMenuItem_Click);
            // 
            // videoFormatToolStripMenuItem
            // 
            this.videoFormatToolStripMenuItem.Name = "videoFormatToolStripMenuItem";
            this.videoFormatToolStripMenuItem.Size = new Size(190, 22);
            this.videoFormatToolStripMenuItem.Text = "Video Format";
            this.videoFormatToolStripMenuItem.Click += new EventHandler(this.videoFormatToolStripMenuItem_Click);
            // 
            // videoCompressionToolStripMenuItem
            // 
            this.videoCompressionToolStripMenuItem.Name = "videoCompressionToolStripMenuItem";
            this.videoCompressionToolStripMenuItem.Size = new Size(190, 22);
            this.videoCompressionToolStripMenuItem.Text = "Video Compression";
            this.videoCompressionToolStripMenuItem.Click += new EventHandler(this.videoCompressionToolStripMenuItem_Click);
            // 
            // videoDisplayToolStripMenuItem
            // 
            this.videoDisplayToolStripMenuItem.Name = "videoDisplayToolStripMenuItem";
            this.videoDisplayToolStripMenuItem.Size = new Size(190, 22);
            this.videoDisplayToolStripMenuItem.Text = "Video Display";
            this.videoDisplayToolStripMenuItem.Click += new EventHandler(this.videoDisplayToolStripMenuItem_Click);
            // 
            // audioFormatToolStripMenuItem
            // 
            this.audioFormatToolStripMenuItem.Name = "audioFormatToolStripMenuItem";
            this.audioFormatToolStripMenuItem.Size = new Size(190, 22);
            this.audioFormatToolStripMenuItem.Text = "Audio Format";
            this.audioFormatToolStripMenuItem.Click += new EventHandler(this.audioFormatToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(187, 6);
            // 
            // setPreviewFrameRateToolStripMenuItem
            // 
            this.setPreviewFrameRateToolStripMenuItem.Name = "setPreviewFrameRateToolStripMenuItem";
            this.setPreviewFrameRateToolStripMenuItem.Size = new Size(190, 22);
            this.setPreviewFrameRateToolStripMenuItem.Text = "Set Preview Frame Rate";
            this.setPreviewFrameRateToolStripMenuItem.Click += new EventHandler(this.setPreviewFrameRateToolStripMenuItem_Click);
            // 
            // previewToolStripMenuItem
            // 
            this.previewToolStripMenuItem.Name = "previewToolStripMenuItem";
            this.previewToolStripMenuItem.Size = new Size(190, 22);
            this.previewToolStripMenuItem.Text = "Preview";
            this.previewToolStripMenuItem.Click += new EventHandler(this.previewToolStripMenuItem_Click);
            // 
            // overlayToolStripMenuItem
            // 
            this.overlayToolStripMenuItem.Name = "overlayToolStripMenuItem";
            this.overlayToolStripMenuItem.Size = new Size(190, 22);
            this.overlayToolStripMenuItem.Text = "Overlay";
            this.overlayToolStripMenuItem.Click += new EventHandler(this.overlayToolStripMenuItem_Click);
            // 
            // stretchToolStripMenuItem
            // 
            this.stretchToolStripMenuItem.Name = "stretchToolStripMenuItem";
            this.stretchToolStripMenuItem.Size = new Size(190, 22);
            this.stretchToolStripMenuItem.Text = "Stretch";
            this.stretchToolStripMenuItem.Click += new EventHandler(this.stretchToolStripMenuItem_Click);
            // 
            // alwaysOnTopToolStripMenuItem
            // 
            this.alwaysOnTopToolStripMenuItem.Name = "alwaysOnTopToolStripMenuItem";
            this.alwaysOnTopToolStripMenuItem.Size = new Size(190, 22);
            this.alwaysOnTopToolStripMenuItem.Text = "Always On Top";
            this.alwaysOnTopToolStripMenuItem.Click += new EventHandler(this.alwaysOnTopToolStripMenuItem_Click);
            // 
            // captureToolStripMenuItem
            // 
            this.captureToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.startVideoCaptureToolStripMenuItem,
                this.stopVideoCaptureToolStripMenuItem,
                this.toolStripSeparator3,
                this.setCaptureFrameRateToolStripMenuItem,
                this.captureAudioToolStripMenuItem,
                this.toolStripSeparator4,
                this.setCaptureStartTimeToolStripMenuItem,
                this.setCaptureTimeLimitToolStripMenuItem,
                this.toolStripSeparator2,
                this.captureFramesToAVIFileToolStripMenuItem,
                this.captureSingleFrameToClipboardToolStripMenuItem,
                this.captureSingleFrameToDIBFileToolStripMenuItem});
            this.captureToolStripMenuItem.Name = "captureToolStripMenuItem";
            this.captureToolStripMenuItem.Size = new Size(58, 20);
            this.captureToolStripMenuItem.Text = "Capture";
            // 
            // startVideoCaptureToolStripMenuItem
            // 
            this.startVideoCaptureToolStripMenuItem.Name = "startVideoCaptureToolStripMenuItem";
            this.startVideoCaptureToolStripMenuItem.Size = new Size(240, 22);
            this.startVideoCaptureToolStripMenuItem.Text = "Start Video Capture";
            this.startVideoCaptureToolStripMenuItem.Click += new EventHandler(this.startCaptureToolStripMenuItem_Click);
            // 
            // stopVideoCaptureToolStripMenuItem
            // 
            this.stopVideoCaptureToolStripMenuItem.Name = "stopVideoCaptureToolStripMenuItem";
            this.stopVideoCaptureToolStripMenuItem.Size = new Size(240, 22);
            this.stopVideoCaptureToolStripMenuItem.Text = "Stop Video Capture";
            this.stopVideoCaptureToolStripMenuItem.Click += new EventHandler(this.stopCaptureToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(237, 6);
            // 
            // setCaptureFrameRateToolStripMenuItem
            // 
            this.setCaptureFrameRateToolStripMenuItem.Name = "setCaptureFrameRateToolStripMenuItem";
            this.setCaptureFrameRateToolStripMenuItem.Size = new Size(240, 22);
            this.setCaptureFrameRateToolStripMenuItem.Text = "Set Capture Frame Rate";
            this.setCaptureFrameRateToolStripMenuItem.Click += new EventHandler(this.setCaptureFrameRateToolStripMenuItem_Click);
            // 
            // setCaptureStartTimeToolStripMenuItem
            // 
            this.setCaptureStartTimeToolStripMenuItem.Name = "setCaptureStartTimeToolStripMenuItem";
            this.setCaptureStartTimeToolStripMenuItem.Size = new Size(240, 22);
            this.setCaptureStartTimeToolStripMenuItem.Text = "Set Capture Start Time";
            this.setCaptureStartTimeToolStripMenuItem.Click += new EventHandler(this.setCaptureStartTimeToolStripMenuItem_Click);
            // 
            // setCaptureTimeLimitToolStripMenuItem
            // 
            this.setCaptureTimeLimitToolStripMenuItem.Name = "setCaptureTimeLimitToolStripMenuItem";
            this.setCaptureTimeLimitToolStripMenuItem.Size = new Size(240, 22);
            this.setCaptureTimeLimitToolStripMenuItem.Text = "Set Capture Time Limit";
            this.setCaptureTimeLimitToolStripMenuItem.Click += new EventHandler(this.setCaptureTimeLimitToolStripMenuItem_Click);
            // 
            // captureAudioToolStripMenuItem
            // 
            this.captureAudioToolStripMenuItem.Name = "captureAudioToolStripMenuItem";
            this.captureAudioToolStripMenuItem.Size = new Size(240, 22);
            this.captureAudioToolStripMenuItem.Text = "Capture Audio";
            this.captureAudioToolStripMenuItem.Click += new EventHandler(this.captureAudioToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(237, 6);
            // 
            // captureFramesToAVIFileToolStripMenuItem
            // 
            this.captureFramesToAVIFileToolStripMenuItem.Name = "captureFramesToAVIFileToolStripMenuItem";
            this.captureFramesToAVIFileToolStripMenuItem.Size = new Size(240, 22);
            this.captureFramesToAVIFileToolStripMenuItem.Text = "Capture Frames To AVI File";
            this.captureFramesToAVIFileToolStripMenuItem.Click += new EventHandler(this.captureSingleFrameToAVIFileToolStripMenuItem_Click);
            // 
            // captureSingleFrameToClipboardToolStripMenuItem
            // 
            this.captureSingleFrameToClipboardToolStripMenuItem.Name = "captureSingleFrameToClipboardToolStripMenuItem";
            this.captureSingleFrameToClipboardToolStripMenuItem.Size = new Size(240, 22);
            this.captureSingleFrameToClipboardToolStripMenuItem.Text = "Capture Single Frame To Clipboard";
            this.captureSingleFrameToClipboardToolStripMenuItem.Click += new EventHandler(this.captureSingleFrameToClipboardToolStripMenuItem_Click);
            // 
            // captureSingleFrameToDIBFileToolStripMenuItem
            // 
            this.captureSingleFrameToDIBFileToolStripMenuItem.Name = "captureSingleFrameToDIBFileToolStripMenuItem";
            this.captureSingleFrameToDIBFileToolStripMenuItem.Size = new Size(240, 22);
            this.captureSingleFrameToDIBFileToolStripMenuItem.Text = "Capture Single Frame To DIB File";
            this.captureSingleFrameToDIBFileToolStripMenuItem.Click += new EventHandler(this.captureSingleFrameToDIBFileToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.helpTopicsToolStripMenuItem,
                this.visitWebSiteToolStripMenuItem,
                this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // helpTopicsToolStripMenuItem
            // 
            this.helpTopicsToolStripMenuItem.Name = "helpTopicsToolStripMenuItem";
            this.helpTopicsToolStripMenuItem.Size = new Size(139, 22);
            this.helpTopicsToolStripMenuItem.Text = "Help Topics";
            this.helpTopicsToolStripMenuItem.Click += new EventHandler(this.helpTopicsToolStripMenuItem_Click);
            // 
            // visitWebSiteToolStripMenuItem
            // 
            this.visitWebSiteToolStripMenuItem.Name = "visitWebSiteToolStripMenuItem";
            this.visitWebSiteToolStripMenuItem.Size = new Size(139, 22);
            this.visitWebSiteToolStripMenuItem.Text = "Visit Web Site";
            this.visitWebSiteToolStripMenuItem.Click += new EventHandler(this.visitWebSiteToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(139, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // setCaptureFileDialog
            // 
            this.setCaptureFileDialog.FileName = "Capture";
            // 
            // setDIBFileDialog
            // 
            this.setDIBFileDialog.FileName = "DIB";
            // 
            // statusUpdatingTimer
            // 
            this.statusUpdatingTimer.Tick += new EventHandler(this.statusUpdatingTimer_Tick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(237, 6);
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(460, 393);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.menuBar);
            this.Controls.Add(this.videoPanel);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuBar;
            this.MinimumSize = new Size(320, 320);
            this.Name = "MainFrm";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "GaltaRex Video Capture";
            this.FormClosed += new FormClosedEventHandler(this.MainFrm_FormClosed);
            this.Resize += new EventHandler(this.MainFrm_Resize);
            this.LocationChanged += new EventHandler(this.MainFrm_LocationChanged);
            ((System.ComponentModel.ISupportInitialize)(this.videoPictureBox)).EndInit();
            this.videoPanel.ResumeLayout(false);
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.menuBar.ResumeLayout(false);
            this.menuBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
