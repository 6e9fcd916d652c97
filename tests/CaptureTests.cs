/*
 * Records, grabs and saves through MainFrm's menus with the Ui helpers, then reads the results
 * back from disk or the clipboard. Capture clicks Start, waits for the recording status, pumps the
 * message loop for the given time so frames keep arriving, clicks Stop and parses the AVI with
 * Avi.Read. File dialogs are answered by arming AnswerFileDialog before the click that opens them,
 * so its timer is already polling when the dialog shows.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace VideoCapture.Tests
{
    public class CaptureTests : Ui
    {
        private Avi Capture(int milliseconds)
        {
            Click("startVideoCapture");
            Assert.True(Pump(() => Status("recording") == "Recording...", 2000));
            // The condition never holds, so this just runs the message loop for the full time.
            Pump(() => false, milliseconds);
            Click("stopVideoCapture");
            return Avi.Read(Device.CaptureFileName);
        }

        [Fact]
        public void StartAndStopVideoCapture()
        {
            Start();

            Click("startVideoCapture");
            // While recording, starting again, changing the capture file and toggling stretch are
            // all disabled.
            Assert.False(Item("startVideoCapture").Enabled || Item("setCaptureFile").Enabled || Item("stretch").Enabled);
            Assert.True(Item("stopVideoCapture").Enabled);
            Assert.True(Pump(() => Status("recording") == "Recording...", 2000));
            Pump(() => false, 700);
            Click("stopVideoCapture");
            Assert.True(Item("startVideoCapture").Enabled);
            Assert.True(Pump(() => Status("recording") == "Not recording", 2000));

            Avi avi = Avi.Read(Settings.CaptureFilePath);
            Assert.Equal(new[] { "vids" }, avi.StreamTypes);
            Assert.Equal(new Size(320, 240), new Size(avi.Width, avi.Height));
            // The default rate is 15 frames a second: 1000000 / 15 = 66666 microseconds per frame.
            Assert.Equal(1000000 / 15, avi.MicroSecPerFrame);
            // About 700 ms at 15 fps gives roughly 10 frames; the range leaves slack for timing.
            Assert.InRange(avi.Frames, 8, 30);
            // Every frame is an uncompressed "00db" chunk of 320 × 3 × 240 = 230400 bytes, and the
            // index has one entry per chunk; differing first two chunks show the frames change
            // over time.
            Assert.Equal(avi.Frames, avi.Chunks.Count(chunk => chunk.Key == "00db" && chunk.Value.Length == 320 * 3 * 240));
            Assert.Equal(avi.Chunks.Count, avi.IndexEntries);
            Assert.NotEqual(avi.Chunks[0].Value, avi.Chunks[1].Value);
        }

        [Fact]
        public void SetCaptureFile()
        {
            Start();
            string path = Path.Combine(folder, "Chosen.avi");

            AnswerFileDialog("Set Capture File", path);
            Click("setCaptureFile");

            Assert.Equal(path, Settings.CaptureFilePath);
            Assert.True(Capture(300).Frames > 0);
            // Choosing a file must keep the default Capture.avi in the test folder from being
            // written.
            Assert.False(File.Exists(Path.Combine(folder, "Capture.avi")));
        }

        [Fact]
        public void CaptureAudioAddsSilenceForTheTimeCaptured()
        {
            Start();

            Click("captureAudio");
            Avi avi = Capture(1000);

            Assert.Equal(new[] { "vids", "auds" }, avi.StreamTypes);
            // Bytes 4 to 7 of the wave format hold the samples per second.
            Assert.Equal(11025, BitConverter.ToInt32(avi.WaveFormat, 4));
            byte[] audio = avi.Chunks.Where(chunk => chunk.Key == "01wb").SelectMany(chunk => chunk.Value).ToArray();
            Assert.Equal(Device.CurrentWaveSample, audio.Length);
            // The audio bytes match the device's wave sample count, and the range of one to three
            // times 11025 bytes allows the 1000 ms capture plus the time spent starting and
            // stopping.
            Assert.InRange(audio.Length, 11025, 11025 * 3);
            Assert.All(audio, sample => Assert.Equal(0x80, sample));
        }

        [Fact]
        public void CaptureSingleFrameToDibFile()
        {
            Start();
            string path = Path.Combine(folder, "Frame.bmp");

            AnswerFileDialog("Set DIB File", path);
            Click("setDIBFile");
            Click("captureSingleFrameToDIBFile");

            using (Bitmap bitmap = new Bitmap(path))
            {
                Assert.Equal(new Size(320, 240), bitmap.Size);
            }
        }

        [Fact]
        public void CaptureSingleFrameToClipboard()
        {
            Start();

            Click("captureSingleFrameToClipboard");

            byte[] bitmap = ClipboardBitmap();
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(bitmap, 0, 2));
            // In a .bmp the 14-byte file header is followed by BITMAPINFOHEADER, so the width and
            // height sit at offsets 18 and 22 of the file.
            Assert.Equal(320, BitConverter.ToInt32(bitmap, 18));
            Assert.Equal(240, BitConverter.ToInt32(bitmap, 22));
        }

        private static byte[] ClipboardBitmap()
        {
            // Reads the clipboard as image/bmp through xclip, so this needs an X clipboard and
            // xclip installed.
            ProcessStartInfo start = new ProcessStartInfo("xclip", "-selection clipboard -t image/bmp -o") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process xclip = Process.Start(start))
            using (MemoryStream bytes = new MemoryStream())
            {
                // All output is copied before WaitForExit, so a full pipe cannot keep xclip from
                // exiting.
                xclip.StandardOutput.BaseStream.CopyTo(bytes);
                xclip.WaitForExit();
                return bytes.ToArray();
            }
        }

        [Fact]
        public void PalettesAreMadeSavedAndLoaded()
        {
            Start();
            string auto = Path.Combine(folder, "Auto.pal"), manual = Path.Combine(folder, "Manual.pal"), again = Path.Combine(folder, "Again.pal");

            Assert.True(Device.IsUsingDefaultDriverPalette);
            Assert.True(Device.AutoPalette(2, 16));
            Assert.False(Device.IsUsingDefaultDriverPalette);
            Assert.True(Device.SavePaletteToFile(auto));
            // A RIFF palette file has 24 header bytes plus 4 per entry, so 16 colours give 88
            // bytes.
            Assert.Equal(24 + 16 * 4, new FileInfo(auto).Length);

            Assert.True(Device.ManualPalette(true, 8));
            // After both manual calls the saved palette has 8 entries: 24 + 32 = 56 bytes.
            Assert.True(Device.ManualPalette(false, 8));
            Assert.True(Device.SavePaletteToFile(manual));
            Assert.Equal(24 + 8 * 4, new FileInfo(manual).Length);

            Assert.True(Device.LoadPaletteFromFile(auto));
            Assert.True(Device.SavePaletteToFile(again));
            // Loading a saved palette and saving it again must give the same bytes.
            Assert.Equal(File.ReadAllBytes(auto), File.ReadAllBytes(again));

            Assert.True(Device.CaptureSingleFrameToClipboard());
            // Pasting after a frame was copied to the clipboard gives 256 entries: 24 + 1024 =
            // 1048 bytes.
            Assert.True(Device.PastePalette());
            Assert.True(Device.SavePaletteToFile(again));
            Assert.Equal(24 + 256 * 4, new FileInfo(again).Length);

            Assert.False(Device.LoadPaletteFromFile(Settings.DIBFilePath));
        }

        [Fact]
        public void SaveContentOfCaptureFileToAnotherFile()
        {
            Start();
            string copy = Path.Combine(folder, "Copy.avi");
            Capture(200);

            Assert.True(Device.SaveContentOfCaptureFileToAnotherFile(copy));

            // The copy must match the capture file byte for byte.
            Assert.Equal(File.ReadAllBytes(Settings.CaptureFilePath), File.ReadAllBytes(copy));
        }
    }
}
