/*
 * Checks MainFrm's own behaviour: the state shown at start, the preview, overlay, stretch and
 * always-on-top toggles, the device dialogs, exit, and settings kept between starts. Each test
 * calls Start to show a fresh form and reaches its private fields, menu items and status labels by
 * name through the Ui helpers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace VideoCapture.Tests
{
    public class MainFrmTests : Ui
    {
        [Fact]
        public void StartsConnectedAndShowsNothingRunning()
        {
            Start();

            Assert.True(Pump(() => Status("recording") == "Not recording", 2000));
            Assert.Equal("Not previewing", Status("previewing"));
            // Only the start of the text is compared, so anything after "Not overlaying" is
            // allowed.
            Assert.StartsWith("Not overlaying", Status("overlaying"));
            Assert.Equal(new Size(320, 240), Field<PictureBox>("videoPictureBox").Size);
            Assert.True(Item("startVideoCapture").Enabled);
            Assert.False(Item("stopVideoCapture").Enabled);
        }

        [Fact]
        public void PreviewAndOverlayTakeTurns()
        {
            Start();

            Click("preview");
            Assert.True(Device.IsNowPreviewingVideo);
            Assert.True(Pump(() => Status("previewing") == "Previewing...", 2000));

            // Overlay and preview exclude each other: turning overlay on turns preview off and
            // unchecks its item.
            Click("overlay");
            Assert.True(Device.IsNowOverlayingVideo);
            Assert.False(Device.IsNowPreviewingVideo);
            Assert.False(Item("preview").Checked);
            Assert.True(Pump(() => Status("overlaying") == "Overlaying..." && Status("previewing") == "Not previewing", 2000));

            Click("overlay");
            Assert.False(Device.IsNowOverlayingVideo);
        }

        [Fact]
        public void StretchMakesThePictureFollowThePanel()
        {
            Start();
            Panel panel = Field<Panel>("videoPanel");
            PictureBox picture = Field<PictureBox>("videoPictureBox");

            Click("stretch");
            Assert.True(Device.IsStretchingPreviewToCaptureWindow);
            Assert.Equal(panel.ClientSize, picture.Size);

            // After a resize, pumping lets the layout run, and the stretched picture must still
            // fill the panel's client area.
            mainFrm.Size = new Size(mainFrm.Width + 40, mainFrm.Height + 30);
            Pump(() => false, 100);
            Assert.Equal(panel.ClientSize, picture.Size);

            Click("stretch");
            Assert.Equal(new Size(320, 240), picture.Size);
            // Unstretched, the picture is 320 × 240 and centred across the panel's width; a
            // 400-wide panel gives Left 40.
            Assert.Equal((panel.Width - 320) / 2, picture.Left);
        }

        [Fact]
        public void AlwaysOnTop()
        {
            Start();

            Click("alwaysOnTop");

            Assert.True(mainFrm.TopMost);
            Assert.True(Settings.AlwaysOnTop);
        }

        [Fact]
        public void DeviceDialogsLeaveTheFormatAsItWas()
        {
            Start();

            foreach (string item in new[] { "videoSource", "videoFormat", "videoCompression", "videoDisplay" })
            {
                Assert.True(Item(item).Enabled);
                Click(item);
            }

            // After all four device dialogs the format is still 320 wide and the picture still 320
            // × 240.
            Assert.Equal(320, Device.BitmapWidth);
            Assert.Equal(new Size(320, 240), Field<PictureBox>("videoPictureBox").Size);
        }

        [Fact]
        public void ExitClosesTheWindowAndFreesTheDevice()
        {
            Start();
            VideoCaptureDevice device = Device;
            int frames = 0;
            device.FrameArrived += (sender, e) => frames++;
            device.BeginFrameCallBack();

            Click("exit");
            Pump(() => false, 200);

            Assert.True(mainFrm.IsDisposed || !mainFrm.Visible);
            // Exit freed the device, so preview can no longer be set; after reconnecting driver 0
            // a single grab works again but raises no FrameArrived, so the callback set before
            // Exit no longer fires.
            Assert.False(device.SetPreviewMode(true));
            device.ConnectCaptureWindowToCaptureDriver(0);
            Assert.True(device.RetrieveAndShowSingleFrame());
            Assert.Equal(0, frames);
        }

        [Fact]
        public void SettingsComeBackAtTheNextStart()
        {
            Start();
            // Overlay then preview: since they take turns, preview is on and overlay off when the
            // form closes, and that is what comes back.
            Click("overlay");
            Click("preview");
            Click("stretch");
            Click("alwaysOnTop");
            Click("captureAudio");
            mainFrm.Location = new Point(30, 40);
            mainFrm.Size = new Size(500, 450);
            mainFrm.Close();

            // The registry key is cleared only when the test class is built, so this second Start
            // reads what the first form saved.
            Start();

            Assert.Equal(new Point(30, 40), mainFrm.Location);
            Assert.Equal(new Size(500, 450), mainFrm.Size);
            Assert.True(Item("preview").Checked && Device.IsNowPreviewingVideo);
            Assert.False(Item("overlay").Checked || Device.IsNowOverlayingVideo);
            Assert.True(Item("stretch").Checked && Device.IsStretchingPreviewToCaptureWindow);
            Assert.True(Item("alwaysOnTop").Checked && mainFrm.TopMost);
            Assert.True(Item("captureAudio").Checked && Device.CaptureAudio);
        }
    }
}
