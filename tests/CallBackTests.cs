/*
 * Drives a VideoCaptureDevice directly on its own PictureBox, without MainFrm, and checks what its
 * callback events deliver. Each test subscribes handlers, turns on the matching Begin...CallBack,
 * then either grabs single frames or runs a capture to memory through CaptureToMemory, which pumps
 * the message loop so the events reach the handlers. The constructor must create the capture
 * window before connecting driver 0, and Dispose frees the device before the picture box that
 * hosts its window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VideoCapture.Tests
{
    /// <summary>
    /// The device's events and the numbers it reads back, on a control of its own, created and
    /// connected as MainFrm does it.
    /// </summary>
    public class CallBackTests : IDisposable
    {
        private readonly PictureBox pictureBox = new PictureBox();
        private readonly VideoCaptureDevice device;

        public CallBackTests()
        {
            device = new VideoCaptureDevice(pictureBox);
            device.CreateCurrentControlCaptureWindow(0);
            device.ConnectCaptureWindowToCaptureDriver(0);
        }

        public void Dispose()
        {
            device.FreeAllResources();
            pictureBox.Dispose();
        }

        private void CaptureToMemory(Func<bool> until)
        {
            device.CaptureViaBackgroundTask = true;
            // The pump below waits until capture is still in progress and the caller's condition
            // holds; a capture that stops early, or a condition not met within 5000 ms, fails the
            // test.
            Assert.True(device.StartCapturingAudioVideoToMemory());
            // The stand-in takes what the time passed has brought at each message, as MainFrm's
            // status timer sends them.
            Assert.True(Ui.Pump(() => device.IsCaptureInProgress && until(), 5000));
            Assert.True(device.StopCapturingAudioVideo());
        }

        [Fact]
        public void FrameArrivedGivesEveryNthGrabbedFrameUpright()
        {
            List<Bitmap> frames = new List<Bitmap>();
            device.FrameArrived += (sender, e) => frames.Add(e.Frame);
            // With 2, four grabs raise FrameArrived twice, for the first and third grab (frames 0
            // and 2, as the pixels below show).
            device.RaiseEventForEachNthFrame = 2;
            Assert.True(device.BeginFrameCallBack());

            for (int i = 0; i < 4; i++)
                device.RetrieveAndShowSingleFrameOverlayPreviewNotAltered();

            Assert.Equal(2, frames.Count);
            Assert.Equal(new Size(320, 240), frames[0].Size);
            // The stand-in's frame n has blue x + 4n, green y + 2n and red (x ^ y) + n.
            Assert.Equal(Color.FromArgb(5 ^ 7, 7, 5), frames[0].GetPixel(5, 7));
            // Frame 2 at (5, 230) gives red (5 ^ 230) + 2, green 230 + 4 and blue 5 + 8; green
            // carries y, so reading a row near the bottom also checks the rows were not turned
            // upside down.
            Assert.Equal(Color.FromArgb((5 ^ 230) + 2, 230 + 4, 5 + 8), frames[1].GetPixel(5, 230));
        }

        [Fact]
        public void StreamsArriveDuringCaptureToMemory()
        {
            List<byte[]> video = new List<byte[]>(), sound = new List<byte[]>();
            device.VideoStreamArrived += (sender, e) => video.Add(e.FrameBuffer);
            device.WaveStreamArrived += (sender, e) => sound.Add(e.SoundSample);
            device.CaptureAudio = true;
            Assert.True(device.BeginVideoStreamCallBack());
            Assert.True(device.BeginWaveStreamCallBack());

            CaptureToMemory(() => sound.Count >= 2);

            // VideoStreamArrived fires once per captured frame, so its count matches
            // CurrentVideoFrame, and each buffer holds 320 × 240 pixels at 3 bytes, 230400 bytes.
            Assert.Equal(device.CurrentVideoFrame, video.Count);
            Assert.All(video, frame => Assert.Equal(320 * 3 * 240, frame.Length));
            // Each wave buffer is 11025 / 2 = 5512 bytes, all 0x80, which is silence in unsigned
            // 8-bit samples.
            Assert.All(sound, buffer => Assert.Equal(Enumerable.Repeat((byte)0x80, 11025 / 2), buffer));
        }

        [Fact]
        public void StatusYieldAndCapControlFollowTheCapture()
        {
            List<VideoCaptureDevice.StatusAndErrors> status = new List<VideoCaptureDevice.StatusAndErrors>();
            List<int> states = new List<int>();
            int yields = 0;
            device.StatusUpdated += (sender, e) => status.Add(e.ID);
            device.CapControlUpdated += (sender, e) => states.Add(e.State);
            device.YieldArrived += (sender, e) => yields++;
            device.BeginStatusCallBack();
            device.BeginCapControlCallBack();
            device.BeginYieldCallBack();

            CaptureToMemory(() => yields >= 3);

            // One capture gives exactly one begin and one end status, in that order; capture
            // control reports state 1 then state 2, and yield fires once per captured frame.
            Assert.Equal(new[] { VideoCaptureDevice.StatusAndErrors.IDS_CAP_BEGIN, VideoCaptureDevice.StatusAndErrors.IDS_CAP_END }, status.ToArray());
            Assert.Equal(new[] { 1, 2 }, states);
            Assert.Equal(device.CurrentVideoFrame, yields);
        }

        [Fact]
        public void ErrorOccuredWhenAFileCannotBeOpened()
        {
            List<ErrorCallBackEventArgs> errors = new List<ErrorCallBackEventArgs>();
            device.ErrorOccured += (sender, e) => errors.Add(e);
            device.BeginErrorCallBack();
            // The folder in this path does not exist, so both the DIB save and the capture file
            // open must fail.
            string dib = Path.Combine(Path.GetTempPath(), "no such folder", "Frame.bmp");

            Assert.False(device.SaveCurrentFrameToDIBFile(dib));
            device.CaptureFileName = dib;
            Assert.False(device.StartCapturingAudioVideoToFile());

            // Each failure raises one ErrorOccured, CANTOPEN for the DIB and then FILE_OPEN_ERROR
            // for the capture file, and both messages name the path.
            Assert.Equal(new[] { VideoCaptureDevice.StatusAndErrors.IDS_CAP_CANTOPEN, VideoCaptureDevice.StatusAndErrors.IDS_CAP_FILE_OPEN_ERROR }, errors.Select(e => e.ID).ToArray());
            Assert.All(errors, e => Assert.Contains(dib, e.MessageString));
            Assert.False(device.IsCaptureInProgress);
        }

        [Fact]
        public void FormatSizesAndUserDataComeBackAsNumbers()
        {
            device.SetUserData(1234);

            // 18 and 40 are the byte sizes of WAVEFORMATEX and BITMAPINFOHEADER; the user data
            // comes back as the same integer that was set.
            Assert.Equal(18, device.GetAudioFormatSize());
            Assert.Equal(40, device.GetVideoFormatSize());
            Assert.Equal(1234, device.RetrievesUserData());
        }
    }
}
