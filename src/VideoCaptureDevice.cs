/*
 * Wraps a Video for Windows capture window from avicap32.dll for a Windows Forms program. A caller
 * creates the child window under the parent control, connects it to a driver, and then reads or
 * writes settings through properties. Most of these properties send one get or set message
 * carrying a cached interop struct. Callbacks registered by the Begin methods turn native
 * notifications into .NET events, copying text, frame or audio bytes where a notification carries
 * any. The window handle, the cached structs and the 100-byte text buffers are shared by all
 * members. FreeAllResources unregisters the callbacks and disconnects the driver.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace VideoCapture
{
    /// <summary>
    /// One instance owns one capture window handle and a set of cached structs that serve as both
    /// receive and send buffers. Events are raised inside the native callbacks, so a handler runs
    /// to completion before the callback returns to the capture library.
    /// </summary>
    public class VideoCaptureDevice
    {
        /// <summary>
        /// Upper bound of the driver probe in Drivers. Slots 0 through 9 are queried, and no slot
        /// beyond 9 is ever listed.
        /// </summary>
        private const short MaxNumberOfDriversSupportedByOS = 10;
        /// <summary>
        /// Standard Win32 style bits. Their sum equals their bitwise OR because the bits do not
        /// overlap, and together they give a visible child window of the parent control.
        /// </summary>
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        /// <summary>
        /// SWP_NOMOVE + SWP_NOZORDER = 6. With these flags only the size passed to SetWindowPos
        /// takes effect, and the window keeps its position and stacking order.
        /// </summary>
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOZORDER = 0x0004;
        /// <summary>
        /// Base of the private message range. Every WM_CAP_* constant below is an offset from 1024.
        /// </summary>
        private const int WM_USER = 1024;

        /// <summary>
        /// Handle of the capture window, which stays 0 until CreateCurrentControlCaptureWindow
        /// runs. Every SendMessage in this class targets this handle, so members used before then
        /// send to handle 0.
        /// </summary>
        private nint videoCaptureDeviceWindow = 0;
        /// <summary>
        /// Shared by all Bitmap* properties. Each getter refills it with WM_CAP_GET_VIDEOFORMAT,
        /// and each setter changes one field and sends the whole struct back. The other fields
        /// therefore go out as they were last read, or as constructed if no getter has run.
        /// </summary>
        private BITMAPINFO bitmapInfo = new BITMAPINFO();
        /// <summary>
        /// Refilled by WM_CAP_GET_STATUS on every status read. Nothing writes it back to the
        /// window.
        /// </summary>
        private CAPSTATUS capStatus = new CAPSTATUS();
        /// <summary>
        /// Refilled by WM_CAP_DRIVER_GET_CAPS on every capability read. It is only read, never sent
        /// as a setting.
        /// </summary>
        private CAPDRIVERCAPS capDriverCaps = new CAPDRIVERCAPS();
        /// <summary>
        /// Shared audio format buffer. It is read and written with the same pattern as bitmapInfo:
        /// change one field, then send the whole struct.
        /// </summary>
        private WAVEFORMATEX waveFormatEx = new WAVEFORMATEX();
        /// <summary>
        /// Shared sequence-setup buffer behind the Capture* properties. A setter sends all 24
        /// fields, not only the one it changed.
        /// </summary>
        private CAPTUREPARMS captureParms = new CAPTUREPARMS();
        /// <summary>
        /// This struct is only ever sent and never read back from the window. ChunkFccID and
        /// ChunkString therefore report what this instance last stored. Its lpData field holds
        /// unmanaged memory allocated by the ChunkString setter.
        /// </summary>
        private CAPINFOCHUNK capInfoChunk = new CAPINFOCHUNK();
        /// <summary>
        /// Holds the last scroll position set, because the set-scroll message needs a struct to
        /// point at.
        /// </summary>
        private POINTAPI pointAPI = new POINTAPI();
        /// <summary>
        /// The four 100-byte buffers hold zero-terminated ANSI text exchanged with the window.
        /// Getters pass 100 as the buffer size. Setters copy at most 100 bytes and pad the
        /// remainder with zeros.
        /// </summary>
        private byte[] capDriverName = new byte[100];
        private byte[] capDriverVersion = new byte[100];
        private byte[] capMCIDeviceName = new byte[100];
        private byte[] capFileCaptureFileName = new byte[100];
        /// <summary>
        /// Supplies the parent window handle for the child capture window. It also supplies the
        /// size used when the preview is scaled.
        /// </summary>
        private Control parentControl = null;

        /// <summary>
        /// Name and version of one driver slot as returned by capGetDriverDescriptionA. Each is
        /// kept both as the raw buffer and as an ASCII string cut at the first zero byte.
        /// </summary>
        public class DriverDetails
        {
            public readonly byte[] Name;
            public readonly byte[] Version;
            public readonly string NameString;
            public readonly string VersionString;

            public DriverDetails(byte[] name, byte[] version)
            {
                this.Name = name;
                this.Version = version;

                // Finds the text length by scanning to the first zero byte. For bytes 'A', 'B', 0
                // the loop stops with i = 2, and the string becomes "AB".
                int i = 0;
                while (Name[i] != 0)
                    i++;

                // ASCII decoding turns any byte above 127 into '?', so characters from other code
                // pages come out as question marks.
                this.NameString = System.Text.Encoding.ASCII.GetString(Name, 0, i);

                // Same scan for the version buffer, independent of the name's length.
                int j = 0;
                while (Version[j] != 0)
                    j++;

                this.VersionString = System.Text.Encoding.ASCII.GetString(Version, 0, j);
            }
        }

        /// <summary>
        /// Stores the parent and seeds three settings. No capture window exists yet, so these set
        /// messages go to handle 0. The values stay in the cached structs and go out again with the
        /// next set of the same struct, unless a getter first refreshes that struct from the
        /// driver.
        /// </summary>
        public VideoCaptureDevice(Control parentControl)
        {
            this.parentControl = parentControl;

            // Seeds dwIndexSize in the cached sequence setup with 324000.
            this.CaptureMaxIndexSizeInFrames = 324000;

            // Seeds the audio format tag with PCM, the only tag that FormatTags names.
            this.WaveFormatTag = FormatTags.WAVE_FORMAT_PCM;

            // A cbSize of 0 states that no extra format bytes follow the standard WAVEFORMATEX
            // fields.
            this.WaveSizeInBytes = 0;
        }

        /// <summary>
        /// Creates the child capture window with zero size and stores its handle. driverIndex is a
        /// position in the Drivers list, which skips empty slots. The driver name is used only as
        /// the window title; no driver is connected here. Reading parentControl.Handle makes
        /// Windows Forms create the parent's handle if it has none yet. A position beyond the end
        /// of the list throws from the ArrayList indexer.
        /// </summary>
        public void CreateCurrentControlCaptureWindow(short driverIndex)
        {
            // Reading Drivers enumerates all ten slots again on this call.
            this.videoCaptureDeviceWindow = CreateCaptureWindow(((DriverDetails)this.Drivers[driverIndex]).Name, WS_CHILD + WS_VISIBLE, 0, 0, 0, 0, this.parentControl.Handle, 0);
        }

        /// <summary>
        /// Sizes the capture window to the video image, or to the parent control when the preview
        /// is scaled, then notifies subscribers. For example, a 640 x 480 image inside an 800 x 600
        /// parent gives a 640 x 480 window unscaled and an 800 x 600 window scaled. Connect and the
        /// dialog methods call this so the window follows a new format.
        /// </summary>
        public void AdjustCaptureWindowSize()
        {
            Size newCaptureWindowSize = new Size();

            // The scale flag is read from the window status on each call. It therefore reflects
            // what StretchPreviewToCaptureWindow last set on the driver.
            if (this.IsStretchingPreviewToCaptureWindow == false)
            {
                // Width and height come from two separate status messages, so this branch costs
                // two round trips.
                newCaptureWindowSize.Width = this.CaptureWindowImageWidth;
                newCaptureWindowSize.Height = this.CaptureWindowImageHeight;
            }
            else
            {
                // Uses the parent's current client size. The window keeps the 0,0 position it was
                // created at, because SWP_NOMOVE is passed below.
                newCaptureWindowSize.Width = this.parentControl.Width;
                newCaptureWindowSize.Height = this.parentControl.Height;
            }

            // The x, y and insert-after arguments are ignored because of SWP_NOMOVE and
            // SWP_NOZORDER. Only the computed width and height reach the window.
            SetWindowPos(this.videoCaptureDeviceWindow, 0, 0, 0, newCaptureWindowSize.Width, newCaptureWindowSize.Height, SWP_NOMOVE + SWP_NOZORDER);

            // The event fires only when a handler is attached. It fires after the resize call
            // whatever SetWindowPos returned.
            if (this.CaptureDeviceWindowChanged != null)
            {
                CaptureDeviceWindowChangedEventArgs e = new CaptureDeviceWindowChangedEventArgs(newCaptureWindowSize);
                this.CaptureDeviceWindowChanged(this, e);
            }
        }

        /// <summary>
        /// Unregisters all seven native callbacks by sending null pointers, then disconnects the
        /// driver. Because the callbacks go first, none of them is still registered when the
        /// disconnect message is sent. The capture window itself is not destroyed, and the Begin
        /// methods can register callbacks again afterwards.
        /// </summary>
        public void FreeAllResources()
        {
            this.EndErrorCallBack();
            this.EndStatusCallBack();
            this.EndYieldCallBack();
            this.EndFrameCallBack();
            this.EndVideoStreamCallBack();
            this.EndWaveStreamCallBack();
            this.EndCapControlCallBack();

            this.DisconnectCaptureWindowFromCaptureDriver();
        }

        /// <summary>
        /// Event decimation factor shared by the frame and video-stream callbacks, which use it as
        /// a modulus. The default 1 raises every call, and 3 raises calls 0, 3, 6 and so on. A
        /// value of 0 makes the modulus throw DivideByZeroException inside the callback.
        /// </summary>
        private int raiseEventForEachNthFrame = 1;

        /// <summary>
        /// The setter accepts any value without checks and does not reset the call counters. A new
        /// factor therefore applies relative to the counts already reached.
        /// </summary>
        public int RaiseEventForEachNthFrame
        {
            get { return raiseEventForEachNthFrame; }
            set { raiseEventForEachNthFrame = value; }
        }

        /// <summary>
        /// Builds a new list on every read by probing driver slots 0 to 9 and keeping each slot
        /// whose name starts with a nonzero byte. List positions close up over gaps: with drivers
        /// in slots 0 and 2, the list holds them at positions 0 and 1.
        /// CreateCurrentControlCaptureWindow indexes this list, but
        /// ConnectCaptureWindowToCaptureDriver passes its number to the driver directly. The two
        /// numbers agree only while no earlier slot is empty.
        /// </summary>
        public ArrayList Drivers
        {
            get
            {
                ArrayList driverDetails = new ArrayList(0);

                for (short i = 0; i < MaxNumberOfDriversSupportedByOS; i++)
                {
                    // Fresh zeroed buffers for each slot keep text from one slot out of the next.
                    byte[] name = new byte[100];
                    byte[] version = new byte[100];

                    // The bool result is not used. Whether a slot counts as present depends only
                    // on the first byte of the name buffer.
                    GetDriverDescription(i, name, 100, version, 100);

                    // Constructed before the presence check, so empty slots are decoded too, into
                    // empty strings, and then discarded.
                    DriverDetails driverDetail = new DriverDetails(name, version);

                    if (name[0] != 0)
                        driverDetails.Add(driverDetail);
                }

                return driverDetails;
            }
        }

        /// <summary>
        /// Each Bitmap* getter sends WM_CAP_GET_VIDEOFORMAT and returns one field. The wParam is
        /// SizeOf(bitmapInfo): 40 header bytes plus 1024 four-byte color entries, 4136 bytes. Each
        /// setter changes one cached field and sends WM_CAP_SET_VIDEOFORMAT with the bool result
        /// dropped, so whether the driver accepted the value shows only on the next read. Setting a
        /// format does not resize the window; AdjustCaptureWindowSize does that.
        /// </summary>
        public int BitmapHeaderSize
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biSize;
            }
            set
            {
                bitmapInfo.bmiHeader.biSize = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Image width in pixels of the driver's current video format. It is also used to size the
        /// bitmaps built by the frame callbacks.
        /// </summary>
        public int BitmapWidth
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biWidth;
            }
            set
            {
                bitmapInfo.bmiHeader.biWidth = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Image height of the current format. In the DIB convention a positive height means rows
        /// are stored bottom-up, which the frame callbacks reverse by flipping.
        /// </summary>
        public int BitmapHeight
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biHeight;
            }
            set
            {
                bitmapInfo.bmiHeader.biHeight = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Plane count of the header, which the BITMAPINFOHEADER format fixes at 1.
        /// </summary>
        public short BitmapPlanes
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biPlanes;
            }
            set
            {
                bitmapInfo.bmiHeader.biPlanes = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Bit depth cast to and from the short-based enum. A depth the enum does not name still
        /// round-trips as its number.
        /// </summary>
        public BitsPerPixel BitmapBitsPerPixel
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return (BitsPerPixel)bitmapInfo.bmiHeader.biBitCount;
            }
            set
            {
                bitmapInfo.bmiHeader.biBitCount = (short)value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Compression code of the header. A driver-specific code, such as a FOURCC, arrives as an
        /// unnamed enum value rather than causing an error.
        /// </summary>
        public Compressions BitmapCompression
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return (Compressions)bitmapInfo.bmiHeader.biCompression;
            }
            set
            {
                bitmapInfo.bmiHeader.biCompression = (int)value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Byte size of one image. For 640 x 480 at 24 bits, each row is 640 * 3 = 1920 bytes,
        /// already a multiple of 4, so the total is 1920 * 480 = 921600. For BI_RGB the header may
        /// carry 0 here.
        /// </summary>
        public int BitmapSizeInBytes
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biSizeImage;
            }
            set
            {
                bitmapInfo.bmiHeader.biSizeImage = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Horizontal target resolution from the header, passed through as the driver reports it,
        /// with no conversion.
        /// </summary>
        public int BitmapHorizontalPixelsPerMeter
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biXPelsPerMeter;
            }
            set
            {
                bitmapInfo.bmiHeader.biXPelsPerMeter = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        public int BitmapVerticalPixelsPerMeter
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biYPelsPerMeter;
            }
            set
            {
                bitmapInfo.bmiHeader.biYPelsPerMeter = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Number of color table entries in use. In a BITMAPINFOHEADER, 0 means the maximum for the
        /// bit depth.
        /// </summary>
        public int BitmapClrUsed
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biClrUsed;
            }
            set
            {
                bitmapInfo.bmiHeader.biClrUsed = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// Number of important colors. In a BITMAPINFOHEADER, 0 means all colors are important.
        /// </summary>
        public int BitmapClrImportant
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiHeader.biClrImportant;
            }
            set
            {
                bitmapInfo.bmiHeader.biClrImportant = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// The getter returns the array held by the cached struct itself, not a copy. The setter
        /// stores the caller's array there. The marshaled layout always reserves 1024 entries,
        /// whatever the color count.
        /// </summary>
        public int[] BitmapColorTable
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);

                return bitmapInfo.bmiColors;
            }
            set
            {
                bitmapInfo.bmiColors = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_VIDEOFORMAT, SizeOf(bitmapInfo), ref bitmapInfo);
            }
        }

        /// <summary>
        /// The status properties each send WM_CAP_GET_STATUS with wParam SizeOf(capStatus). That is
        /// 76 bytes: 17 four-byte fields plus an 8-byte scroll point. Every read is a fresh
        /// snapshot, so two properties read one after the other may describe different moments.
        /// </summary>
        public int CaptureWindowImageWidth
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.uiImageWidth;
            }
        }

        /// <summary>
        /// Read by a separate message from the width, so callers that need both get two snapshots.
        /// </summary>
        public int CaptureWindowImageHeight
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.uiImageHeight;
            }
        }

        /// <summary>
        /// Flag fields count as true only when they equal exactly 1; any other nonzero value reads
        /// as false. Every bool getter in this class uses this same test.
        /// </summary>
        public bool IsNowPreviewingVideo
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.fLiveWindow == 1 ? true : false;
            }
        }

        /// <summary>
        /// Reports the overlay state, which SetOverlayMode switches.
        /// </summary>
        public bool IsNowOverlayingVideo
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.fOverlayWindow == 1 ? true : false;
            }
        }

        /// <summary>
        /// Decides which branch AdjustCaptureWindowSize takes. It changes through
        /// StretchPreviewToCaptureWindow.
        /// </summary>
        public bool IsStretchingPreviewToCaptureWindow
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.fScale == 1 ? true : false;
            }
        }

        /// <summary>
        /// The getter returns the scroll point from a status snapshot. The setter copies the value
        /// into pointAPI and sends WM_CAP_SET_SCROLL with wParam 0 and a pointer to it. capStatus
        /// is not touched, so the new position appears only on the next status read.
        /// </summary>
        public POINTAPI ScrollPosition
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.ptScroll;
            }
            set
            {
                this.pointAPI = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SCROLL, 0, ref pointAPI);
            }
        }

        public bool IsUsingDefaultDriverPalette
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.fUsingDefaultPalette == 1 ? true : false;
            }
        }

        /// <summary>
        /// Comes from the window status, not from the driver capabilities, and reads true only when
        /// the flag is exactly 1.
        /// </summary>
        public bool IsAudioHardwarePresent
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.fAudioHardware == 1 ? true : false;
            }
        }

        public bool IsCaptureFileExist
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.fCapFileExists == 1 ? true : false;
            }
        }

        /// <summary>
        /// Frame counter from the status snapshot, refreshed on every read during or after a
        /// capture.
        /// </summary>
        public int CurrentVideoFrame
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.dwCurrentVideoFrame;
            }
        }

        /// <summary>
        /// Dropped-frame count. CurrentVideoFrame is read by a separate message, so a ratio built
        /// from the two properties mixes two snapshots.
        /// </summary>
        public int CurrentVideoFramesDropped
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.dwCurrentVideoFramesDropped;
            }
        }

        public int CurrentWaveSample
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.dwCurrentWaveSamples;
            }
        }

        /// <summary>
        /// Elapsed time in milliseconds, as a 32-bit int from the same snapshot mechanism.
        /// </summary>
        public int CurrentTimeElapsedMS
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.dwCurrentTimeElapsedMS;
            }
        }

        /// <summary>
        /// The palette handle is returned as the 32-bit int the struct declares.
        /// </summary>
        public int CurrentPaletteInUse
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.hPalCurrent;
            }
        }

        /// <summary>
        /// Each poll of this property during a capture sends one status message.
        /// </summary>
        public bool IsCaptureInProgress
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.fCapturingNow == 1 ? true : false;
            }
        }

        /// <summary>
        /// dwReturn from the status snapshot, passed through without interpretation.
        /// </summary>
        public int ErrorValueAfterAnyOperation
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.dwReturn;
            }
        }

        /// <summary>
        /// Allocated buffer count. Compare it with the requested count set through
        /// CaptureNumVideoRequested.
        /// </summary>
        public int ActualNumberOfVideoBuffers
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.wNumVideoAllocated;
            }
        }

        /// <summary>
        /// Allocated audio buffer count, the counterpart of CaptureNumAudioRequested.
        /// </summary>
        public int ActualNumberOfAudioBuffers
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_STATUS, SizeOf(capStatus), ref capStatus);

                return capStatus.wNumAudioAllocated;
            }
        }

        /// <summary>
        /// The capability properties each send WM_CAP_DRIVER_GET_CAPS with wParam 44, which is
        /// eleven four-byte fields, and return one field. No member of this class writes
        /// capabilities back.
        /// </summary>
        public int DriverIndexInSystemIni
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.wDeviceIndex;
            }
        }

        /// <summary>
        /// Overlay capability flag, which reads true only when exactly 1.
        /// </summary>
        public bool CanDeviceOverlay
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.fHasOverlay == 1 ? true : false;
            }
        }

        public bool HasVideoSourceDialog
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.fHasDlgVideoSource == 1 ? true : false;
            }
        }

        public bool HasVideoFormatDialog
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.fHasDlgVideoFormat == 1 ? true : false;
            }
        }

        public bool HasVideoDisplayDialog
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.fHasDlgVideoDisplay == 1 ? true : false;
            }
        }

        public bool IsDriverReadyToCapture
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.fCaptureInitialized == 1 ? true : false;
            }
        }

        public bool CanDriverMakePalettes
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.fDriverSuppliesPalettes == 1 ? true : false;
            }
        }

        /// <summary>
        /// The four channel handles are returned as 32-bit ints, the width the struct declares for
        /// them.
        /// </summary>
        public int DriverInChannel
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.hVideoIn;
            }
        }

        public int DriverOutChannel
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.hVideoOut;
            }
        }

        public int DriverExtInChannel
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.hVideoExtIn;
            }
        }

        public int DriverExtOutChannel
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_CAPS, SizeOf(capDriverCaps), ref capDriverCaps);

                return capDriverCaps.hVideoExtOut;
            }
        }

        /// <summary>
        /// Audio getters send WM_CAP_GET_AUDIOFORMAT with wParam SizeOf(waveFormatEx). The seven
        /// fields total 18 bytes, padded by sequential layout to 20 for the four-byte alignment of
        /// the int fields. Setters change one field and send the whole struct with
        /// WM_CAP_SET_AUDIOFORMAT.
        /// </summary>
        public FormatTags WaveFormatTag
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                return (FormatTags)waveFormatEx.wFormatTag;
            }
            set
            {
                waveFormatEx.wFormatTag = (short)value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);
            }
        }

        /// <summary>
        /// Setting the channel count also recomputes the two derived fields. It uses values read
        /// back from the driver, so they follow whatever the driver accepted.
        /// </summary>
        public WaveChannels WaveNumberOfChannels
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                return (WaveChannels)waveFormatEx.nChannels;
            }
            set
            {
                waveFormatEx.nChannels = (short)value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                // Block alignment is bits * channels / 8, so 16-bit stereo gives 16 * 2 / 8 = 4
                // bytes. The short casts promote to int before multiplying. Each property read on
                // this line sends a fresh get message.
                this.WaveBlockAlignmentInBytes = (short)((short)this.WaveBitsPerSample * (short)this.WaveNumberOfChannels / 8);
                // Average rate is bits * channels * samples per second / 8. For 16-bit stereo at
                // 44100 Hz that is 16 * 2 * 44100 / 8 = 176400 bytes per second. Each of the two
                // assignments here sends another set message.
                this.WaveAverageBytesPerSecond = (short)this.WaveBitsPerSample * (short)this.WaveNumberOfChannels * this.WaveSamplesPerSecond / 8;
            }
        }

        /// <summary>
        /// Setting the sample rate recomputes only the average byte rate, since block alignment
        /// does not depend on the rate.
        /// </summary>
        public int WaveSamplesPerSecond
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                return waveFormatEx.nSamplesPerSec;
            }
            set
            {
                waveFormatEx.nSamplesPerSec = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                this.WaveAverageBytesPerSecond = (short)this.WaveBitsPerSample * (short)this.WaveNumberOfChannels * this.WaveSamplesPerSecond / 8;
            }
        }

        /// <summary>
        /// The setter is private because this value is only ever derived from bits, channels and
        /// rate by the other audio setters.
        /// </summary>
        public int WaveAverageBytesPerSecond
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                return waveFormatEx.nAvgBytesPerSec;
            }
            private set
            {
                waveFormatEx.nAvgBytesPerSec = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);
            }
        }

        /// <summary>
        /// Private setter for the same reason. Only the channel and bit-depth setters feed it.
        /// </summary>
        public short WaveBlockAlignmentInBytes
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                return waveFormatEx.nBlockAlign;
            }
            private set
            {
                waveFormatEx.nBlockAlign = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);
            }
        }

        /// <summary>
        /// Setting the bit depth recomputes block alignment and average rate, the same way the
        /// channel setter does. For example, 8-bit mono at 11025 Hz gives 1 byte per block and
        /// 11025 bytes per second.
        /// </summary>
        public BitsPerSample WaveBitsPerSample
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                return (BitsPerSample)waveFormatEx.wBitsPerSample;
            }
            set
            {
                waveFormatEx.wBitsPerSample = (short)value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                this.WaveBlockAlignmentInBytes = (short)((short)this.WaveBitsPerSample * (short)this.WaveNumberOfChannels / 8);
                this.WaveAverageBytesPerSecond = (short)this.WaveBitsPerSample * (short)this.WaveNumberOfChannels * this.WaveSamplesPerSecond / 8;
            }
        }

        /// <summary>
        /// cbSize, the count of extra bytes after the standard fields. The constructor sets it to
        /// 0.
        /// </summary>
        public short WaveSizeInBytes
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);

                return waveFormatEx.cbSize;
            }
            set
            {
                waveFormatEx.cbSize = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_AUDIOFORMAT, SizeOf(waveFormatEx), ref waveFormatEx);
            }
        }

        /// <summary>
        /// Sequence-setup getters send WM_CAP_GET_SEQUENCE_SETUP with wParam 96, the 24 four-byte
        /// fields of CAPTUREPARMS, and return one field. Setters change one field and send all 24
        /// with WM_CAP_SET_SEQUENCE_SETUP. This value is microseconds per frame: 30 frames a second
        /// is 1000000 / 30 = 33333.
        /// </summary>
        public int TimeIntervalBetweenCapturingFramesInMicroseconds
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.dwRequestMicroSecPerFrame;
            }
            set
            {
                captureParms.dwRequestMicroSecPerFrame = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// Bool setters write exactly 1 or 0, so the value they write passes the getters' test for
        /// 1.
        /// </summary>
        public bool CaptureMakeUserHitOKToCapture
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fMakeUserHitOKToCapture == 1 ? true : false;
            }
            set
            {
                captureParms.fMakeUserHitOKToCapture = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// The percentage is stored as given, with no range check.
        /// </summary>
        public int CapturePercentDropForError
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.wPercentDropForError;
            }
            set
            {
                captureParms.wPercentDropForError = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// Maps to the fYield field, written as 1 or 0 like the other flags.
        /// </summary>
        public bool CaptureViaBackgroundTask
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fYield == 1 ? true : false;
            }
            set
            {
                captureParms.fYield = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// The constructor also seeds this value with 324000.
        /// </summary>
        public int CaptureMaxIndexSizeInFrames
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.dwIndexSize;
            }
            set
            {
                captureParms.dwIndexSize = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public int CaptureJunkChunkGranularity
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.wChunkGranularity;
            }
            set
            {
                captureParms.wChunkGranularity = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureUseDOSBuffers
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fUsingDOSMemory == 1 ? true : false;
            }
            set
            {
                captureParms.fUsingDOSMemory = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// Requested video buffer count. ActualNumberOfVideoBuffers reads the allocated count from
        /// the status.
        /// </summary>
        public int CaptureNumVideoRequested
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.wNumVideoRequested;
            }
            set
            {
                captureParms.wNumVideoRequested = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureAudio
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fCaptureAudio == 1 ? true : false;
            }
            set
            {
                captureParms.fCaptureAudio = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public int CaptureNumAudioRequested
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.wNumAudioRequested;
            }
            set
            {
                captureParms.wNumAudioRequested = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// The abort key is stored as a plain int, with no validation of the key code.
        /// </summary>
        public int CaptureKeyAbort
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.vKeyAbort;
            }
            set
            {
                captureParms.vKeyAbort = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureAbortLeftMouse
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fAbortLeftMouse == 1 ? true : false;
            }
            set
            {
                captureParms.fAbortLeftMouse = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureAbortRightMouse
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fAbortRightMouse == 1 ? true : false;
            }
            set
            {
                captureParms.fAbortRightMouse = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureTimeLimitEnabled
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fLimitEnabled == 1 ? true : false;
            }
            set
            {
                captureParms.fLimitEnabled = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// Works together with CaptureTimeLimitEnabled, which has its own field and setter. Each of
        /// the two setters sends the full setup.
        /// </summary>
        public int CaptureTimeLimitInSeconds
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.wTimeLimit;
            }
            set
            {
                captureParms.wTimeLimit = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureUseMCIVideoSource
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fMCIControl == 1 ? true : false;
            }
            set
            {
                captureParms.fMCIControl = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureStepMCIDevice
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fStepMCIDevice == 1 ? true : false;
            }
            set
            {
                captureParms.fStepMCIDevice = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// Start and stop times pass through as plain ints, with no unit conversion in this class.
        /// </summary>
        public int CaptureMCIStartTime
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.dwMCIStartTime;
            }
            set
            {
                captureParms.dwMCIStartTime = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public int CaptureMCIStopTime
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.dwMCIStopTime;
            }
            set
            {
                captureParms.dwMCIStopTime = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureStepCaptureAt2x
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fStepCaptureAt2x == 1 ? true : false;
            }
            set
            {
                captureParms.fStepCaptureAt2x = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public int CaptureStepCaptureAverageFrames
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.wStepCaptureAverageFrames;
            }
            set
            {
                captureParms.wStepCaptureAverageFrames = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public int CaptureAudioBufferSize
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.dwAudioBufferSize;
            }
            set
            {
                captureParms.dwAudioBufferSize = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        public bool CaptureDisableWriteCache
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return captureParms.fDisableWriteCache == 1 ? true : false;
            }
            set
            {
                captureParms.fDisableWriteCache = value == true ? 1 : 0;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// Cast to and from the two-value enum. Any other number the driver reports passes through
        /// unnamed.
        /// </summary>
        public AVStreamMasters CaptureAVStreamMaster
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);

                return (AVStreamMasters)captureParms.AVStreamMaster;
            }
            set
            {
                captureParms.AVStreamMaster = (int)value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SEQUENCE_SETUP, SizeOf(captureParms), ref captureParms);
            }
        }

        /// <summary>
        /// The getter answers from the cached chunk without sending a message. The setter stores
        /// the id and sends WM_CAP_FILE_SET_INFOCHUNK with the whole chunk, so the text last set
        /// through ChunkString goes along with it.
        /// </summary>
        public int ChunkFccID
        {
            get
            {
                return capInfoChunk.fccInfoID;
            }
            set
            {
                capInfoChunk.fccInfoID = value;

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_FILE_SET_INFOCHUNK, 0, ref capInfoChunk);
            }
        }

        /// <summary>
        /// Rebuilds the string from the unmanaged block this instance allocated, reading cbData
        /// ANSI characters. Before any block exists, lpData is 0 and the result is an empty string.
        /// </summary>
        public string ChunkString
        {
            get
            {
                string returnValue = "";

                if (capInfoChunk.lpData != 0)
                {
                    returnValue = Marshal.PtrToStringAnsi(new IntPtr(capInfoChunk.lpData), capInfoChunk.cbData);
                }

                return returnValue;
            }
            set
            {
                // Frees the previous text, then allocates unmanaged memory for the new one and keeps
                // only its address, truncated to 32 bits.
                Marshal.FreeHGlobal(new IntPtr(capInfoChunk.lpData));
                // On the first set, lpData is still 0, and FreeHGlobal on a zero pointer does
                // nothing. Every call, including the first, therefore frees and then allocates.
                capInfoChunk.lpData = (int)Marshal.StringToHGlobalAnsi(value);
                // cbData is the string's character count and does not include the terminating zero
                // that StringToHGlobalAnsi appends. For example, "abc" gives 3.
                capInfoChunk.cbData = value.Length;

                // The message carries the id last set through ChunkFccID together with the new
                // text.
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_FILE_SET_INFOCHUNK, 0, ref capInfoChunk);
            }
        }

        /// <summary>
        /// Sends WM_CAP_DRIVER_GET_NAME with the 100-byte buffer size, then decodes up to the first
        /// zero byte, as DriverDetails does.
        /// </summary>
        public string CaptureDriverName
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_NAME, 100, capDriverName);

                int i = 0;
                while (capDriverName[i] != 0)
                    i++;

                return System.Text.Encoding.ASCII.GetString(capDriverName, 0, i);
            }
        }

        /// <summary>
        /// Same pattern for the driver version, using its own buffer.
        /// </summary>
        public string CaptureDriverVersion
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_GET_VERSION, 100, capDriverVersion);

                int i = 0;
                while (capDriverVersion[i] != 0)
                    i++;

                return System.Text.Encoding.ASCII.GetString(capDriverVersion, 0, i);
            }
        }

        /// <summary>
        /// The getter reads the MCI device name into its buffer. The setter copies the value's
        /// ASCII bytes and pads with zeros to 100 bytes, so "abc" is sent as 3 bytes followed by 97
        /// zeros. The set message passes wParam 0.
        /// </summary>
        public string MCIDeviceName
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GET_MCI_DEVICE, 100, capMCIDeviceName);

                int i = 0;
                while (capMCIDeviceName[i] != 0)
                    i++;

                return System.Text.Encoding.ASCII.GetString(capMCIDeviceName, 0, i);
            }
            set
            {
                byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(value);

                for (int i = 0; i < capMCIDeviceName.Length; i++)
                {
                    if (i < byteArray.Length)
                        capMCIDeviceName[i] = byteArray[i];
                    else
                        capMCIDeviceName[i] = 0x00;
                }

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_MCI_DEVICE, 0, capMCIDeviceName);
            }
        }

        /// <summary>
        /// Same buffer scheme for the capture file path. For example, "cap.avi" goes out as 7 bytes
        /// followed by 93 zeros, and the getter reads back up to the first zero.
        /// </summary>
        public string CaptureFileName
        {
            get
            {
                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_FILE_GET_CAPTURE_FILE, 100, capFileCaptureFileName);

                int i = 0;
                while (capFileCaptureFileName[i] != 0)
                    i++;

                return System.Text.Encoding.ASCII.GetString(capFileCaptureFileName, 0, i);
            }
            set
            {
                byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(value);

                for (int i = 0; i < capFileCaptureFileName.Length; i++)
                {
                    if (i < byteArray.Length)
                        capFileCaptureFileName[i] = byteArray[i];
                    else
                        capFileCaptureFileName[i] = 0x00;
                }

                SendMessage(this.videoCaptureDeviceWindow, WM_CAP_FILE_SET_CAPTURE_FILE, 0, capFileCaptureFileName);
            }
        }

        /// <summary>
        /// Unmarshals a struct at ptr using only the runtime type of the boxed argument; the
        /// argument's contents are ignored. A new boxed copy is returned for the caller to unbox.
        /// </summary>
        private static object GetStructure(nint ptr, ValueType structure)
        {
            return Marshal.PtrToStructure(ptr, structure.GetType());
        }

        /// <summary>
        /// Overload for the 32-bit addresses stored in VIDEOHDR and WAVEHDR. The int becomes a
        /// pointer through new IntPtr.
        /// </summary>
        private static object GetStructure(int ptr, ValueType structure)
        {
            return GetStructure(new IntPtr(ptr), structure);
        }

        /// <summary>
        /// Copies exactly data.Length bytes from ptr. The array's length alone decides how much
        /// unmanaged memory is read.
        /// </summary>
        private static void Copy(nint ptr, byte[] data)
        {
            Marshal.Copy(ptr, data, 0, data.Length);
        }

        /// <summary>
        /// Overload for the 32-bit lpData addresses taken from the headers.
        /// </summary>
        private static void Copy(int ptr, byte[] data)
        {
            Copy(new IntPtr(ptr), data);
        }

        /// <summary>
        /// Returns the unmanaged size of the boxed struct, which is the value the get and set
        /// messages send as wParam.
        /// </summary>
        private static int SizeOf(object structure)
        {
            return Marshal.SizeOf(structure);
        }

        /// <summary>
        /// Eleven fields in BITMAPINFOHEADER order: nine four-byte ints and two two-byte shorts, 40
        /// bytes in all.
        /// </summary>
        public struct BITMAPINFOHEADER
        {
            [MarshalAs(UnmanagedType.I4)]
            public int biSize;
            [MarshalAs(UnmanagedType.I4)]
            public int biWidth;
            [MarshalAs(UnmanagedType.I4)]
            public int biHeight;
            [MarshalAs(UnmanagedType.I2)]
            public short biPlanes;
            [MarshalAs(UnmanagedType.I2)]
            public short biBitCount;
            [MarshalAs(UnmanagedType.I4)]
            public int biCompression;
            [MarshalAs(UnmanagedType.I4)]
            public int biSizeImage;
            [MarshalAs(UnmanagedType.I4)]
            public int biXPelsPerMeter;
            [MarshalAs(UnmanagedType.I4)]
            public int biYPelsPerMeter;
            [MarshalAs(UnmanagedType.I4)]
            public int biClrUsed;
            [MarshalAs(UnmanagedType.I4)]
            public int biClrImportant;
        }

    	/// <summary>
    	/// Values of the biCompression field. The property casts, so unnamed codes are kept as
    	/// numbers.
    	/// </summary>
    	public enum Compressions
	    {
	        BI_RGB = 0,
	        BI_RLE8 = 1,
	        BI_RLE4 = 2,
	        BI_BITFIELDS = 3,
	        BI_JPEG = 4,
	        BI_PNG = 5,
	    }

        /// <summary>
        /// Based on short so it casts directly into biBitCount.
        /// </summary>
        public enum BitsPerPixel : short
        {
            ImpliedByJpegOrPng = 0,
            Monochrome = 1,
            Colors16 = 4,
            Colors256 = 8,
            Colors16Bits = 16,
            Colors24Bits = 24,
            Colors32Bits = 32
        }

        /// <summary>
        /// The header is followed by a color table marshaled as an inline array of exactly 1024
        /// ints. The struct is therefore always 4136 bytes when marshaled, whatever the color
        /// count.
        /// </summary>
        public struct BITMAPINFO
        {
            [MarshalAs(UnmanagedType.Struct)]
            public BITMAPINFOHEADER bmiHeader;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public int[] bmiColors;
        }

        /// <summary>
        /// Every field is four bytes except the embedded scroll point, which takes two ints. The
        /// whole struct is 76 bytes.
        /// </summary>
        public struct CAPSTATUS
        {
            [MarshalAs(UnmanagedType.I4)]
            public int uiImageWidth;
            [MarshalAs(UnmanagedType.I4)]
            public int uiImageHeight;
            [MarshalAs(UnmanagedType.I4)]
            public int fLiveWindow;
            [MarshalAs(UnmanagedType.I4)]
            public int fOverlayWindow;
            [MarshalAs(UnmanagedType.I4)]
            public int fScale;
            /// <summary>
            /// Embedded by value, so its X and Y sit inline between fScale and
            /// fUsingDefaultPalette.
            /// </summary>
            [MarshalAs(UnmanagedType.Struct)]
            public POINTAPI ptScroll;
            [MarshalAs(UnmanagedType.I4)]
            public int fUsingDefaultPalette;
            [MarshalAs(UnmanagedType.I4)]
            public int fAudioHardware;
            [MarshalAs(UnmanagedType.I4)]
            public int fCapFileExists;
            [MarshalAs(UnmanagedType.I4)]
            public int dwCurrentVideoFrame;
            [MarshalAs(UnmanagedType.I4)]
            public int dwCurrentVideoFramesDropped;
            [MarshalAs(UnmanagedType.I4)]
            public int dwCurrentWaveSamples;
            [MarshalAs(UnmanagedType.I4)]
            public int dwCurrentTimeElapsedMS;
            [MarshalAs(UnmanagedType.I4)]
            public int hPalCurrent;
            [MarshalAs(UnmanagedType.I4)]
            public int fCapturingNow;
            [MarshalAs(UnmanagedType.I4)]
            public int dwReturn;
            [MarshalAs(UnmanagedType.I4)]
            public int wNumVideoAllocated;
            [MarshalAs(UnmanagedType.I4)]
            public int wNumAudioAllocated;
        }

        /// <summary>
        /// Eleven four-byte fields, 44 bytes, the size the capability getters send as wParam.
        /// </summary>
        public struct CAPDRIVERCAPS
        {
            [MarshalAs(UnmanagedType.I4)]
            public int wDeviceIndex;
            [MarshalAs(UnmanagedType.I4)]
            public int fHasOverlay;
            [MarshalAs(UnmanagedType.I4)]
            public int fHasDlgVideoSource;
            [MarshalAs(UnmanagedType.I4)]
            public int fHasDlgVideoFormat;
            [MarshalAs(UnmanagedType.I4)]
            public int fHasDlgVideoDisplay;
            [MarshalAs(UnmanagedType.I4)]
            public int fCaptureInitialized;
            [MarshalAs(UnmanagedType.I4)]
            public int fDriverSuppliesPalettes;
            [MarshalAs(UnmanagedType.I4)]
            public int hVideoIn;
            [MarshalAs(UnmanagedType.I4)]
            public int hVideoOut;
            [MarshalAs(UnmanagedType.I4)]
            public int hVideoExtIn;
            [MarshalAs(UnmanagedType.I4)]
            public int hVideoExtOut;
        }

        /// <summary>
        /// Only PCM, value 1, is named. Other tags read from the driver come back as unnamed
        /// values.
        /// </summary>
        public enum FormatTags : short
        {
            WAVE_FORMAT_PCM = 1
        }

        /// <summary>
        /// Mixed two- and four-byte fields in WAVEFORMATEX order. Its padded marshaled size is 20
        /// bytes.
        /// </summary>
        public struct WAVEFORMATEX
        {
            [MarshalAs(UnmanagedType.I2)]
            public short wFormatTag;
            [MarshalAs(UnmanagedType.I2)]
            public short nChannels;
            [MarshalAs(UnmanagedType.I4)]
            public int nSamplesPerSec;
            [MarshalAs(UnmanagedType.I4)]
            public int nAvgBytesPerSec;
            [MarshalAs(UnmanagedType.I2)]
            public short nBlockAlign;
            [MarshalAs(UnmanagedType.I2)]
            public short wBitsPerSample;
            [MarshalAs(UnmanagedType.I2)]
            public short cbSize;
        }

        /// <summary>
        /// Based on short to match nChannels.
        /// </summary>
        public enum WaveChannels : short
        {
            Mono = 1,
            Stereo = 2
        }

        /// <summary>
        /// Based on short to match wBitsPerSample. It feeds the block-alignment and byte-rate
        /// arithmetic.
        /// </summary>
        public enum BitsPerSample : short
        {
            Samples8Bits = 8,
            Samples16Bits = 16
        }

        /// <summary>
        /// 24 fields of four bytes each, 96 bytes in all. The w-prefixed fields are also marshaled
        /// as four-byte ints.
        /// </summary>
        public struct CAPTUREPARMS
        {
            [MarshalAs(UnmanagedType.I4)]
            public int dwRequestMicroSecPerFrame;
            [MarshalAs(UnmanagedType.I4)]
            public int fMakeUserHitOKToCapture;
            [MarshalAs(UnmanagedType.I4)]
            public int wPercentDropForError;
            [MarshalAs(UnmanagedType.I4)]
            public int fYield;
            [MarshalAs(UnmanagedType.I4)]
            public int dwIndexSize;
            [MarshalAs(UnmanagedType.I4)]
            public int wChunkGranularity;
            [MarshalAs(UnmanagedType.I4)]
            public int fUsingDOSMemory;
            [MarshalAs(UnmanagedType.I4)]
            public int wNumVideoRequested;
            [MarshalAs(UnmanagedType.I4)]
            public int fCaptureAudio;
            [MarshalAs(UnmanagedType.I4)]
            public int wNumAudioRequested;
            [MarshalAs(UnmanagedType.I4)]
            public int vKeyAbort;
            [MarshalAs(UnmanagedType.I4)]
            public int fAbortLeftMouse;
            [MarshalAs(UnmanagedType.I4)]
            public int fAbortRightMouse;
            [MarshalAs(UnmanagedType.I4)]
            public int fLimitEnabled;
            [MarshalAs(UnmanagedType.I4)]
            public int wTimeLimit;
            [MarshalAs(UnmanagedType.I4)]
            public int fMCIControl;
            [MarshalAs(UnmanagedType.I4)]
            public int fStepMCIDevice;
            [MarshalAs(UnmanagedType.I4)]
            public int dwMCIStartTime;
            [MarshalAs(UnmanagedType.I4)]
            public int dwMCIStopTime;
            [MarshalAs(UnmanagedType.I4)]
            public int fStepCaptureAt2x;
            [MarshalAs(UnmanagedType.I4)]
            public int wStepCaptureAverageFrames;
            [MarshalAs(UnmanagedType.I4)]
            public int dwAudioBufferSize;
            [MarshalAs(UnmanagedType.I4)]
            public int fDisableWriteCache;
            [MarshalAs(UnmanagedType.I4)]
            public int AVStreamMaster;
        }

        /// <summary>
        /// The two named values for the AVStreamMaster field.
        /// </summary>
        public enum AVStreamMasters
        {
            AVSTREAMMASTER_AUDIO = 0,
            AVSTREAMMASTER_NONE = 1
        }

        /// <summary>
        /// An id, the 32-bit address of the ANSI text, and the text length. The ChunkString setter
        /// owns lpData and frees it before each new allocation.
        /// </summary>
        public struct CAPINFOCHUNK
        {
            [MarshalAs(UnmanagedType.I4)]
            public int fccInfoID;
            [MarshalAs(UnmanagedType.I4)]
            public int lpData;
            [MarshalAs(UnmanagedType.I4)]
            public int cbData;
        }

        /// <summary>
        /// Two four-byte coordinates. The struct is embedded in CAPSTATUS and also sent on its own
        /// with WM_CAP_SET_SCROLL.
        /// </summary>
        public struct POINTAPI
        {
            [MarshalAs(UnmanagedType.I4)]
            public int X;
            [MarshalAs(UnmanagedType.I4)]
            public int Y;

            public POINTAPI(int X, int Y)
            {
                this.X = X;
                this.Y = Y;
            }
        }

        // Messages from Video Capture Library
        private const int WM_CAP_GET_CAPSTREAMPTR = WM_USER + 1;
        /// <summary>
        /// Registration messages for six of the callbacks, WM_USER + 2 through + 7. The
        /// capture-control callback uses + 85.
        /// </summary>
        private const int WM_CAP_SET_CALLBACK_ERROR = WM_USER + 2;
        private const int WM_CAP_SET_CALLBACK_STATUS = WM_USER + 3;
        private const int WM_CAP_SET_CALLBACK_YIELD = WM_USER + 4;
        private const int WM_CAP_SET_CALLBACK_FRAME = WM_USER + 5;
        private const int WM_CAP_SET_CALLBACK_VIDEOSTREAM = WM_USER + 6;
        private const int WM_CAP_SET_CALLBACK_WAVESTREAM = WM_USER + 7;
        private const int WM_CAP_GET_USER_DATA = WM_USER + 8;
        private const int WM_CAP_SET_USER_DATA = WM_USER + 9;
        /// <summary>
        /// The connect message carries the raw driver slot number in wParam.
        /// </summary>
        private const int WM_CAP_DRIVER_CONNECT = WM_USER + 10;
        private const int WM_CAP_DRIVER_DISCONNECT = WM_USER + 11;
        private const int WM_CAP_DRIVER_GET_NAME = WM_USER + 12;
        private const int WM_CAP_DRIVER_GET_VERSION = WM_USER + 13;
        private const int WM_CAP_DRIVER_GET_CAPS = WM_USER + 14;
        private const int WM_CAP_FILE_SET_CAPTURE_FILE = WM_USER + 20;
        private const int WM_CAP_FILE_GET_CAPTURE_FILE = WM_USER + 21;
        private const int WM_CAP_FILE_ALLOCATE = WM_USER + 22;
        private const int WM_CAP_FILE_SAVEAS = WM_USER + 23;
        private const int WM_CAP_FILE_SET_INFOCHUNK = WM_USER + 24;
        private const int WM_CAP_FILE_SAVEDIB = WM_USER + 25;
        private const int WM_CAP_EDIT_COPY = WM_USER + 30;
        private const int WM_CAP_SET_AUDIOFORMAT = WM_USER + 35;
        private const int WM_CAP_GET_AUDIOFORMAT = WM_USER + 36;
        private const int WM_CAP_DLG_VIDEOFORMAT = WM_USER + 41;
        private const int WM_CAP_DLG_VIDEOSOURCE = WM_USER + 42;
        private const int WM_CAP_DLG_VIDEODISPLAY = WM_USER + 43;
        private const int WM_CAP_GET_VIDEOFORMAT = WM_USER + 44;
        private const int WM_CAP_SET_VIDEOFORMAT = WM_USER + 45;
        private const int WM_CAP_DLG_VIDEOCOMPRESSION = WM_USER + 46;
        private const int WM_CAP_SET_PREVIEW = WM_USER + 50;
        private const int WM_CAP_SET_OVERLAY = WM_USER + 51;
        private const int WM_CAP_SET_PREVIEWRATE = WM_USER + 52;
        private const int WM_CAP_SET_SCALE = WM_USER + 53;
        /// <summary>
        /// Every status property fills capStatus with this message.
        /// </summary>
        private const int WM_CAP_GET_STATUS = WM_USER + 54;
        private const int WM_CAP_SET_SCROLL = WM_USER + 55;
        private const int WM_CAP_GRAB_FRAME = WM_USER + 60;
        private const int WM_CAP_GRAB_FRAME_NOSTOP = WM_USER + 61;
        private const int WM_CAP_SEQUENCE = WM_USER + 62;
        private const int WM_CAP_SEQUENCE_NOFILE = WM_USER + 63;
        private const int WM_CAP_SET_SEQUENCE_SETUP = WM_USER + 64;
        private const int WM_CAP_GET_SEQUENCE_SETUP = WM_USER + 65;
        private const int WM_CAP_SET_MCI_DEVICE = WM_USER + 66;
        private const int WM_CAP_GET_MCI_DEVICE = WM_USER + 67;
        private const int WM_CAP_STOP = WM_USER + 68;
        private const int WM_CAP_ABORT = WM_USER + 69;
        private const int WM_CAP_SINGLE_FRAME_OPEN = WM_USER + 70;
        private const int WM_CAP_SINGLE_FRAME_CLOSE = WM_USER + 71;
        private const int WM_CAP_SINGLE_FRAME = WM_USER + 72;
        private const int WM_CAP_PAL_OPEN = WM_USER + 80;
        private const int WM_CAP_PAL_SAVE = WM_USER + 81;
        private const int WM_CAP_PAL_PASTE = WM_USER + 82;
        private const int WM_CAP_PAL_AUTOCREATE = WM_USER + 83;
        private const int WM_CAP_PAL_MANUALCREATE = WM_USER + 84;
        private const int WM_CAP_SET_CALLBACK_CAPCONTROL = WM_USER + 85;
        /// <summary>
        /// Alias of the last message, equal to WM_USER + 85.
        /// </summary>
        private const int WM_CAP_END = WM_CAP_SET_CALLBACK_CAPCONTROL;

        /// <summary>
        /// Codes passed to the error and status callbacks. The 300s mark begin and end, the 400s
        /// hold error and informational ids, and the 500s are status ids. A code not listed here
        /// still casts into the enum and keeps its number.
        /// </summary>
        public enum StatusAndErrors : int
        {
            IDS_CAP_BEGIN = 300,
            IDS_CAP_END = 301,

            IDS_CAP_INFO = 401,
            IDS_CAP_OUTOFMEM = 402,
            IDS_CAP_FILEEXISTS = 403,
            IDS_CAP_ERRORPALOPEN = 404,
            IDS_CAP_ERRORPALSAVE = 405,
            IDS_CAP_ERRORDIBSAVE = 406,
            IDS_CAP_DEFAVIEXT = 407,
            IDS_CAP_DEFPALEXT = 408,
            IDS_CAP_CANTOPEN = 409,
            IDS_CAP_SEQ_MSGSTART = 410,
            IDS_CAP_SEQ_MSGSTOP = 411,
            IDS_CAP_VIDEDITERR = 412,
            IDS_CAP_READONLYFILE = 413,
            IDS_CAP_WRITEERROR = 414,
            IDS_CAP_NODISKSPACE = 415,
            IDS_CAP_SETFILESIZE = 416,
            IDS_CAP_SAVEASPERCENT = 417,
            
            IDS_CAP_DRIVER_ERROR = 418,
            IDS_CAP_WAVE_OPEN_ERROR = 419,
            IDS_CAP_WAVE_ALLOC_ERROR = 420,
            IDS_CAP_WAVE_PREPARE_ERROR = 421,
            IDS_CAP_WAVE_ADD_ERROR = 422,
            IDS_CAP_WAVE_SIZE_ERROR = 423,
            IDS_CAP_VIDEO_OPEN_ERROR = 424,
            IDS_CAP_VIDEO_ALLOC_ERROR = 425,
            IDS_CAP_VIDEO_PREPARE_ERROR = 426,
            IDS_CAP_VIDEO_ADD_ERROR = 427,
            IDS_CAP_VIDEO_SIZE_ERROR = 428,
            IDS_CAP_FILE_OPEN_ERROR = 429,
            IDS_CAP_FILE_WRITE_ERROR = 430,
            IDS_CAP_RECORDING_ERROR = 431,
            IDS_CAP_RECORDING_ERROR2 = 432,
            IDS_CAP_AVI_INIT_ERROR = 433,
            IDS_CAP_NO_FRAME_CAP_ERROR = 434,
            IDS_CAP_NO_PALETTE_WARN = 435,
            IDS_CAP_MCI_CONTROL_ERROR = 436,
            IDS_CAP_MCI_CANT_STEP_ERROR = 437,
            IDS_CAP_NO_AUDIO_CAP_ERROR = 438,
            IDS_CAP_AVI_DRAWDIB_ERROR = 439,
            IDS_CAP_COMPRESSOR_ERROR = 440,
            IDS_CAP_AUDIO_DROP_ERROR = 441,

            IDS_CAP_STAT_LIVE_MODE = 500,
            IDS_CAP_STAT_OVERLAY_MODE = 501,
            IDS_CAP_STAT_CAP_INIT = 502,
            IDS_CAP_STAT_CAP_FINI = 503,
            IDS_CAP_STAT_PALETTE_BUILD = 504,
            IDS_CAP_STAT_OPTPAL_BUILD = 505,
            IDS_CAP_STAT_I_FRAMES = 506,
            IDS_CAP_STAT_L_FRAMES = 507,
            IDS_CAP_STAT_CAP_L_FRAMES = 508,
            IDS_CAP_STAT_CAP_AUDIO = 509,
            IDS_CAP_STAT_VIDEOCURRENT = 510,
            IDS_CAP_STAT_VIDEOAUDIO = 511,
            IDS_CAP_STAT_VIDEOONLY = 512
        }

        /// <summary>
        /// Native callback signatures handed to the capture window. The marshaler turns each
        /// delegate into a function pointer when it is passed through SendMessage.
        /// </summary>
        private delegate void ErrorEventHandler(nint lwnd, int nErrID, nint lpErrorText);
        private delegate void StatusEventHandler(nint lwnd, int nID, nint lpStatusText);
        private delegate void YieldEventHandler(nint lwnd);
        private delegate void FrameEventHandler(nint lwnd, nint lpVHdr);
        private delegate void VideoStreamEventHandler(nint lwnd, nint lpVHdr);
        private delegate void WaveStreamEventHandler(nint lwnd, nint lpWHdr);
        private delegate void CapControlEventHandler(nint lwnd, int nState);

        /// <summary>
        /// Public handler types for the events raised from those callbacks. Each takes the device
        /// as sender.
        /// </summary>
        public delegate void ErrorOccuredHandler(object sender, ErrorCallBackEventArgs e);
        public delegate void StatusUpdatedHandler(object sender, StatusCallBackEventArgs e);
        public delegate void YieldArrivedHandler(object sender, YieldCallBackEventArgs e);
        public delegate void FrameArrivedHandler(object sender, FrameCallBackEventArgs e);
        public delegate void VideoStreamArrivedHandler(object sender, VideoStreamCallBackEventArgs e);
        public delegate void WaveStreamArrivedHandler(object sender, WaveStreamCallBackEventArgs e);
        public delegate void CapControlUpdatedHandler(object sender, CapControlCallBackEventArgs e);
        public delegate void CaptureDeviceWindowChangedHandler(object sender, CaptureDeviceWindowChangedEventArgs e);

        // Video Capture Library
        private ErrorEventHandler callBackErrorEventHandler = null;
        /// <summary>
        /// These fields, together with the error field above, keep each registered delegate
        /// reachable from this object. This stops the garbage collector from reclaiming a delegate
        /// while the window still holds its function pointer. Each Begin method replaces its
        /// field's delegate.
        /// </summary>
        private StatusEventHandler callBackStatusEventHandler = null;
        private YieldEventHandler callBackYieldEventHandler = null;
        private FrameEventHandler callBackFrameEventHandler = null;
        private VideoStreamEventHandler callBackVideoStreamEventHandler = null;
        private WaveStreamEventHandler callBackWaveStreamEventHandler = null;
        private CapControlEventHandler callBackCapControlEventHandler = null;

        /// <summary>
        /// Frame header read from the pointer that the frame and video-stream callbacks receive.
        /// lpData is a 32-bit buffer address, and dwBytesUsed is the count of valid bytes. The
        /// sequential layout is 40 bytes: six ints and four reserved ints.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VIDEOHDR
        {
            [MarshalAs(UnmanagedType.I4)]
            public int lpData;
            [MarshalAs(UnmanagedType.I4)]
            public int dwBufferLength;
            [MarshalAs(UnmanagedType.I4)]
            public int dwBytesUsed;
            [MarshalAs(UnmanagedType.I4)]
            public int dwTimeCaptured;
            [MarshalAs(UnmanagedType.I4)]
            public int dwUser;
            [MarshalAs(UnmanagedType.I4)]
            public int dwFlags;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public int[] dwReserved;
        }

        /// <summary>
        /// Audio buffer header read by the wave-stream callback. Only lpData and dwBytesRecorded
        /// are used.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WAVEHDR
        {
            [MarshalAs(UnmanagedType.I4)]
            public int lpData;
            [MarshalAs(UnmanagedType.I4)]
            public int dwBufferLength;
            [MarshalAs(UnmanagedType.I4)]
            public int dwBytesRecorded;
            [MarshalAs(UnmanagedType.I4)]
            public int dwUser;
            [MarshalAs(UnmanagedType.I4)]
            public int dwFlags;
            [MarshalAs(UnmanagedType.I4)]
            public int dwLoops;
            [MarshalAs(UnmanagedType.I4)]
            public int lpNext;
            [MarshalAs(UnmanagedType.I4)]
            public int reserved;
        }

        /// <summary>
        /// ANSI entry point. The window name must be a zero-terminated byte array, such as a
        /// DriverDetails.Name buffer.
        /// </summary>
        [DllImport("avicap32.dll", EntryPoint = "capCreateCaptureWindowA")]
        private static extern nint capCreateCaptureWindowA(byte[] lpszWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, nint hWndParent, int nID);
        /// <summary>
        /// Fills the two caller buffers with zero-terminated ANSI text, up to the given sizes.
        /// </summary>
        [DllImport("avicap32.dll", EntryPoint = "capGetDriverDescriptionA")]
        private static extern bool capGetDriverDescriptionA(short wDriver, byte[] lpszName, int cbName, byte[] lpszVer, int cbVer);
        /// <summary>
        /// SendMessage is declared once per lParam type so the marshaler passes each argument in
        /// the right form. The bool result maps a nonzero reply to true, and a bool wParam is
        /// marshaled as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, bool wParam, int lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, int lParam);
        /// <summary>
        /// A byte array is blittable, so a pointer to its first element is passed. Text the window
        /// writes lands directly in the array.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, byte[] lParam);
        /// <summary>
        /// ref structs are passed as pointers and copied back after the call. This is how every
        /// getter sees what the window wrote.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, ref WAVEFORMATEX lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, ref BITMAPINFO lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, ref CAPDRIVERCAPS lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, ref CAPSTATUS lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, ref CAPTUREPARMS lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, ref CAPINFOCHUNK lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, int wParam, ref POINTAPI lParam);
        /// <summary>
        /// The same entry point for the messages whose result is a number, such as a size in bytes,
        /// rather than success or failure.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessageForValue(nint hWnd, int wMsg, short wParam, int lParam);
        /// <summary>
        /// Delegate overloads pass a function pointer for the delegate, or a null pointer when the
        /// delegate is null. The End methods rely on the null case.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, ErrorEventHandler lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, StatusEventHandler lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, YieldEventHandler lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, FrameEventHandler lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, VideoStreamEventHandler lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, WaveStreamEventHandler lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(nint hWnd, int wMsg, short wParam, CapControlEventHandler lParam);
        /// <summary>
        /// hWndInsertAfter is declared as an int. The single call in this class passes 0 together
        /// with SWP_NOZORDER.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetWindowPos")]
        private static extern int SetWindowPos(nint hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);

        /// <summary>
        /// Public wrapper that passes every argument unchanged to capCreateCaptureWindowA.
        /// </summary>
        public nint CreateCaptureWindow(byte[] lpszWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, nint hWndParent, int nID)
        {
            return capCreateCaptureWindowA(lpszWindowName, dwStyle, x, y, nWidth, nHeight, hWndParent, nID);
        }

        /// <summary>
        /// Public wrapper used by Drivers. cbName and cbVer tell the native call how many bytes it
        /// may write into the two arrays.
        /// </summary>
        public bool GetDriverDescription(short wDriver, byte[] lpszName, int cbName, byte[] lpszVer, int cbVer)
        {
            return capGetDriverDescriptionA(wDriver, lpszName, cbName, lpszVer, cbVer);
        }

        /// <summary>
        /// Connects the window to the driver in slot driverIndex, which is the raw slot number
        /// rather than a Drivers list position. It then resizes the window to the format the driver
        /// now reports. The resize happens even when the connect fails, and the caller receives the
        /// connect result.
        /// </summary>
        public bool ConnectCaptureWindowToCaptureDriver(short driverIndex)
        {
            bool returnValue = SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_CONNECT, driverIndex, 0);
            AdjustCaptureWindowSize();

            return returnValue;
        }

        /// <summary>
        /// Disconnects without destroying the window. FreeAllResources ends with this call.
        /// </summary>
        public bool DisconnectCaptureWindowFromCaptureDriver()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DRIVER_DISCONNECT, 0, 0);
        }

        /// <summary>
        /// Resizes after the dialog closes, so the window follows whatever format the driver then
        /// reports. The returned value is the dialog message's result.
        /// </summary>
        public bool ShowVideoFormatDialog()
        {
            bool returnValue = SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DLG_VIDEOFORMAT, 0, 0);
            AdjustCaptureWindowSize();

            return returnValue;
        }

        /// <summary>
        /// Same resize-after-dialog pattern for the source dialog.
        /// </summary>
        public bool ShowVideoSourceDialog()
        {
            bool returnValue = SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DLG_VIDEOSOURCE, 0, 0);
            AdjustCaptureWindowSize();

            return returnValue;
        }

        /// <summary>
        /// Same resize-after-dialog pattern for the display dialog.
        /// </summary>
        public bool ShowVideoDisplayDialog()
        {
            bool returnValue = SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DLG_VIDEODISPLAY, 0, 0);
            AdjustCaptureWindowSize();

            return returnValue;
        }

        /// <summary>
        /// Same resize-after-dialog pattern for the compression dialog.
        /// </summary>
        public bool ShowVideoCompressionDialog()
        {
            bool returnValue = SendMessage(this.videoCaptureDeviceWindow, WM_CAP_DLG_VIDEOCOMPRESSION, 0, 0);
            AdjustCaptureWindowSize();

            return returnValue;
        }

        /// <summary>
        /// dwSize goes in lParam as a byte count. wParam is unused and sent as 0.
        /// </summary>
        public bool AllocateSpaceForCaptureFile(int dwSize)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_FILE_ALLOCATE, 0, dwSize);
        }

        /// <summary>
        /// Uses the int-returning import because the reply here is a size, not a success flag.
        /// lParam 0 passes no struct to fill.
        /// </summary>
        public int GetAudioFormatSize()
        {
            return SendMessageForValue(this.videoCaptureDeviceWindow, WM_CAP_GET_AUDIOFORMAT, 0, 0);
        }

        /// <summary>
        /// Same approach for the video format size, which can be compared with the 4136 bytes the
        /// Bitmap* properties send.
        /// </summary>
        public int GetVideoFormatSize()
        {
            return SendMessageForValue(this.videoCaptureDeviceWindow, WM_CAP_GET_VIDEOFORMAT, 0, 0);
        }

        /// <summary>
        /// The bool argument goes in wParam as a Win32 BOOL.
        /// </summary>
        public bool SetOverlayMode(bool f)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_OVERLAY, f, 0);
        }

        /// <summary>
        /// The preview flag goes in wParam, and IsNowPreviewingVideo reads the resulting state.
        /// </summary>
        public bool SetPreviewMode(bool f)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_PREVIEW, f, 0);
        }

        /// <summary>
        /// The interval travels in wParam as a short, so the largest value it can carry is 32767
        /// ms.
        /// </summary>
        public bool SetTimeIntervalBetweenPreviewFramesInMilliseconds(short wMS)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_PREVIEWRATE, wMS, 0);
        }

        /// <summary>
        /// Sets the scale flag that IsStretchingPreviewToCaptureWindow reads. The window is not
        /// resized here, so AdjustCaptureWindowSize must run afterwards for the window to follow.
        /// </summary>
        public bool StretchPreviewToCaptureWindow(bool f)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_SCALE, f, 0);
        }

        /// <summary>
        /// Starts a capture sequence using the setup last sent through the Capture* properties. The
        /// bool result reports only the message's outcome.
        /// </summary>
        public bool StartCapturingAudioVideoToFile()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SEQUENCE, 0, 0);
        }

        /// <summary>
        /// Same as the file capture but without a file. The data reaches the program through the
        /// video-stream and wave-stream callbacks.
        /// </summary>
        public bool StartCapturingAudioVideoToMemory()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SEQUENCE_NOFILE, 0, 0);
        }

        public bool StopCapturingAudioVideo()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_STOP, 0, 0);
        }

        public bool AbortCapturingAudioVideo()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_ABORT, 0, 0);
        }

        /// <summary>
        /// Opens single-frame mode, in which CaptureSingleFrameToFile adds frames until
        /// CancelSingleFrameCapturingMode closes it.
        /// </summary>
        public bool SetSingleFrameCapturingMode()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SINGLE_FRAME_OPEN, 0, 0);
        }

        public bool CancelSingleFrameCapturingMode()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SINGLE_FRAME_CLOSE, 0, 0);
        }

        public bool CaptureSingleFrameToFile()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SINGLE_FRAME, 0, 0);
        }

        public bool CaptureSingleFrameToClipboard()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_EDIT_COPY, 0, 0);
        }

        /// <summary>
        /// Grabs one frame into the window. When a frame callback is registered, the grab reaches
        /// LocalFrameCallBack.
        /// </summary>
        public bool RetrieveAndShowSingleFrame()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GRAB_FRAME, 0, 0);
        }
        public bool RetrieveAndShowSingleFrameOverlayPreviewNotAltered()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_GRAB_FRAME_NOSTOP, 0, 0);
        }

        public bool PastePalette()
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_PAL_PASTE, 0, 0);
        }

        /// <summary>
        /// The frame count goes in wParam as a short, and the color count goes in lParam.
        /// </summary>
        public bool AutoPalette(short iFrames, int iColors)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_PAL_AUTOCREATE, iFrames, iColors);
        }

        /// <summary>
        /// fGrab goes in wParam as a Win32 BOOL, and iColors goes in lParam.
        /// </summary>
        public bool ManualPalette(bool fGrab, int iColors)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_PAL_MANUALCREATE, fGrab, iColors);
        }

        /// <summary>
        /// Builds the same 100-byte zero-padded ASCII path buffer as the file-name setters. For
        /// example, "a.pal" becomes 5 bytes followed by 95 zeros. A new buffer is made on each
        /// call, so nothing is cached.
        /// </summary>
        public bool LoadPaletteFromFile(string fileName)
        {
            byte[] byteArray = new byte[100];
            byte[] byteArray2 = System.Text.Encoding.ASCII.GetBytes(fileName);

            for (int i = 0; i < byteArray.Length; i++)
            {
                if (i < byteArray2.Length)
                    byteArray[i] = byteArray2[i];
                else
                    byteArray[i] = 0x00;
            }

            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_PAL_OPEN, 0, byteArray);
        }

        /// <summary>
        /// Same buffer construction as LoadPaletteFromFile. Its loop counter is a long, which array
        /// indexing accepts.
        /// </summary>
        public bool SavePaletteToFile(string fileName)
        {
            byte[] byteArray = new byte[100];
            byte[] byteArray2 = System.Text.Encoding.ASCII.GetBytes(fileName);

            for (long i = 0; i < byteArray.Length; i++)
            {
                if (i < byteArray2.Length)
                    byteArray[i] = byteArray2[i];
                else
                    byteArray[i] = 0x00;
            }

            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_PAL_SAVE, 0, byteArray);
        }

        /// <summary>
        /// Same 100-byte path buffer, here holding the target name for the copy of the capture
        /// file.
        /// </summary>
        public bool SaveContentOfCaptureFileToAnotherFile(string fileName)
        {
            byte[] byteArray = new byte[100];
            byte[] byteArray2 = System.Text.Encoding.ASCII.GetBytes(fileName);

            for (int i = 0; i < byteArray.Length; i++)
            {
                if (i < byteArray2.Length)
                    byteArray[i] = byteArray2[i];
                else
                    byteArray[i] = 0x00;
            }

            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_FILE_SAVEAS, 0, byteArray);
        }

        /// <summary>
        /// Same 100-byte path buffer, here holding the name of the DIB file that receives the
        /// current frame.
        /// </summary>
        public bool SaveCurrentFrameToDIBFile(string fileName)
        {
            byte[] byteArray = new byte[100];
            byte[] byteArray2 = System.Text.Encoding.ASCII.GetBytes(fileName);

            for (long i = 0; i < byteArray.Length; i++)
            {
                if (i < byteArray2.Length)
                    byteArray[i] = byteArray2[i];
                else
                    byteArray[i] = 0x00;
            }

            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_FILE_SAVEDIB, 0, byteArray);
        }

        /// <summary>
        /// Reads back the int stored by SetUserData, using the value-returning import.
        /// </summary>
        public int RetrievesUserData()
        {
            return SendMessageForValue(this.videoCaptureDeviceWindow, WM_CAP_GET_USER_DATA, 0, 0);
        }

        /// <summary>
        /// Stores lUser with the window. No managed copy is kept.
        /// </summary>
        public bool SetUserData(int lUser)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_USER_DATA, 0, lUser);
        }

        /// <summary>
        /// Each of the seven CapSetCallBackOn* methods registers one delegate, or null, for one
        /// callback type through the matching SendMessage overload.
        /// </summary>
        private bool CapSetCallBackOnError(ErrorEventHandler lpProc)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_CALLBACK_ERROR, 0, lpProc);
        }

        private bool CapSetCallBackOnStatus(StatusEventHandler lpProc)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_CALLBACK_STATUS, 0, lpProc);
        }

        private bool CapSetCallBackOnYield(YieldEventHandler lpProc)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_CALLBACK_YIELD, 0, lpProc);
        }

        private bool CapSetCallBackOnFrame(FrameEventHandler lpProc)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_CALLBACK_FRAME, 0, lpProc);
        }

        private bool CapSetCallBackOnVideoStream(VideoStreamEventHandler lpProc)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_CALLBACK_VIDEOSTREAM, 0, lpProc);
        }

        private bool CapSetCallBackOnWaveStream(WaveStreamEventHandler lpProc)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_CALLBACK_WAVESTREAM, 0, lpProc);
        }

        private bool CapSetCallBackOnCapControl(CapControlEventHandler lpProc)
        {
            return SendMessage(this.videoCaptureDeviceWindow, WM_CAP_SET_CALLBACK_CAPCONTROL, 0, lpProc);
        }

        /// <summary>
        /// Each Begin method creates a new delegate bound to the local handler, stores it in its
        /// field to keep it alive, and registers it. Calling a Begin method twice replaces both the
        /// registration and the stored delegate.
        /// </summary>
        public bool BeginErrorCallBack()
        {
            this.callBackErrorEventHandler = new ErrorEventHandler(this.LocalErrorCallBack);
            return this.CapSetCallBackOnError(this.callBackErrorEventHandler);
        }

        /// <summary>
        /// Each End method registers a null pointer for its callback. The stored delegate field
        /// keeps its value.
        /// </summary>
        public bool EndErrorCallBack()
        {
            return this.CapSetCallBackOnError(null);
        }

        public bool BeginStatusCallBack()
        {
            this.callBackStatusEventHandler = new StatusEventHandler(this.LocalStatusCallBack);
            return this.CapSetCallBackOnStatus(this.callBackStatusEventHandler);
        }

        public bool EndStatusCallBack()
        {
            return this.CapSetCallBackOnStatus(null);
        }

        public bool BeginYieldCallBack()
        {
            this.callBackYieldEventHandler = new YieldEventHandler(this.LocalYieldCallBack);
            return this.CapSetCallBackOnYield(this.callBackYieldEventHandler);
        }

        public bool EndYieldCallBack()
        {
            return this.CapSetCallBackOnYield(null);
        }

        public bool BeginFrameCallBack()
        {
            this.callBackFrameEventHandler = new FrameEventHandler(this.LocalFrameCallBack);
            return this.CapSetCallBackOnFrame(this.callBackFrameEventHandler);
        }

        public bool EndFrameCallBack()
        {
            return this.CapSetCallBackOnFrame(null);
        }

        public bool BeginVideoStreamCallBack()
        {
            this.callBackVideoStreamEventHandler = new VideoStreamEventHandler(this.LocalVideoStreamCallBack);
            return this.CapSetCallBackOnVideoStream(this.callBackVideoStreamEventHandler);
        }

        public bool EndVideoStreamCallBack()
        {
            return this.CapSetCallBackOnVideoStream(null);
        }

        public bool BeginWaveStreamCallBack()
        {
            this.callBackWaveStreamEventHandler = new WaveStreamEventHandler(this.LocalWaveStreamCallBack);
            return this.CapSetCallBackOnWaveStream(this.callBackWaveStreamEventHandler);
        }

        public bool EndWaveStreamCallBack()
        {
            return this.CapSetCallBackOnWaveStream(null);
        }

        public bool BeginCapControlCallBack()
        {
            this.callBackCapControlEventHandler = new CapControlEventHandler(this.LocalCapControlCallBack);
            return this.CapSetCallBackOnCapControl(this.callBackCapControlEventHandler);
        }

        public bool EndCapControlCallBack()
        {
            return this.CapSetCallBackOnCapControl(null);
        }

        /// <summary>
        /// Measures the zero-terminated text at lpErrorText and copies exactly that many bytes. It
        /// then raises ErrorOccured with the bytes, the id cast to StatusAndErrors, and their ASCII
        /// decoding. The copy happens even when no handler is attached.
        /// </summary>
        private void LocalErrorCallBack(nint lwnd, int nErrID, IntPtr lpErrorText)
        {
            int i, iAddrOrig = lpErrorText.ToInt32();

            i = 0;
            // Post-increment reads the byte at the current address and then advances. For "abc"
            // followed by 0, the loop ends with i = 3.
            while (Marshal.ReadByte(new IntPtr(iAddrOrig++)) != 0x0)
                i++;

            byte[] errorText = new byte[i];
            // Reads from the original pointer, since iAddrOrig has already moved past the text.
            // The array length limits the copy to the counted bytes.
            Copy(lpErrorText, errorText);

            // Handlers run synchronously inside the native callback.
            if(this.ErrorOccured != null)
            {
                ErrorCallBackEventArgs e = new ErrorCallBackEventArgs(errorText, (StatusAndErrors)nErrID, System.Text.Encoding.ASCII.GetString(errorText));
                this.ErrorOccured(this, e);
            }
        }

        /// <summary>
        /// Same measuring and copying as the error callback, applied to status text and ids.
        /// </summary>
        private void LocalStatusCallBack(nint lwnd, int nID, IntPtr lpStatusText)
        {
            int i, iAddrOrig = lpStatusText.ToInt32();

            i = 0;
            while (Marshal.ReadByte(new IntPtr(iAddrOrig++)) != 0x0)
                i++;

            byte[] statusText = new byte[i];
            Copy(lpStatusText, statusText);

            if (this.StatusUpdated != null)
            {
                StatusCallBackEventArgs e = new StatusCallBackEventArgs(statusText, (StatusAndErrors)nID, System.Text.Encoding.ASCII.GetString(statusText));
                this.StatusUpdated(this, e);
            }
        }

        public event ErrorOccuredHandler ErrorOccured;

        public event StatusUpdatedHandler StatusUpdated;

        /// <summary>
        /// The yield notification carries no data, and a fresh empty argument object is created for
        /// each call.
        /// </summary>
        private void LocalYieldCallBack(nint lwnd)
        {
            if(this.YieldArrived != null)
            {
                YieldCallBackEventArgs e = new YieldCallBackEventArgs();
                this.YieldArrived(this, e);
            }
        }

        public event YieldArrivedHandler YieldArrived;

        /// <summary>
        /// Counts every frame callback, whether raised or skipped, so the modulus test selects
        /// every Nth call since the instance was created.
        /// </summary>
        private int localFrameCallBackCounter = 0;

        /// <summary>
        /// Copies the frame bytes out of the driver buffer, writes them into a new bitmap, flips
        /// it, and passes both to FrameArrived. Ownership of the bitmap passes to the handlers.
        /// With no handler it is disposed here, although the byte array and bitmap are still built.
        /// </summary>
        private void LocalFrameCallBack(nint lwnd, nint lpVHdr)
        {
            if ((localFrameCallBackCounter % this.raiseEventForEachNthFrame) == 0)
			{
	            VIDEOHDR videoHeader = new VIDEOHDR();
	            // Only the runtime type of the empty header is used. The real header comes back as
	            // a new boxed copy.
	            videoHeader = (VIDEOHDR)GetStructure(lpVHdr, videoHeader);

	            // dwBytesUsed sets the copy size. A 640 x 480 frame at 24 bits has 921600 valid
	            // bytes.
	            byte[] frameBuffer = new byte[videoHeader.dwBytesUsed];
	            Copy(videoHeader.lpData, frameBuffer);

	            // BitmapWidth and BitmapHeight each send a format message, here and again for the
	            // lock rectangle. Every raised frame therefore costs four such round trips.
	            Bitmap bitmapObject = new Bitmap(this.BitmapWidth, this.BitmapHeight);

	            // A new Bitmap defaults to 32 bits per pixel, but the lock requests 24-bit RGB.
	            // GDI+ supplies a 24-bit view, whose contents are converted back on unlock.
	            BitmapData bitmapData = bitmapObject.LockBits(new Rectangle(0, 0, this.BitmapWidth, this.BitmapHeight), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

	            // Bytes go to Scan0 one after another, one WriteByte call each, with no per-row
	            // stride handling. This matches the locked layout when a source row has the same
	            // length as the stride, as with 640 * 3 = 1920 bytes, a multiple of 4.
	            for(int i = 0; i < frameBuffer.Length; i++)
	            {
	                Marshal.WriteByte(bitmapData.Scan0, i, frameBuffer[i]);
	            }

	            // Unlocking writes the 24-bit view back into the bitmap's own pixel format.
	            bitmapObject.UnlockBits(bitmapData);

	            // Rotate180FlipX equals a vertical flip. It turns the bottom-up rows of a
	            // positive-height DIB into top-down order.
	            bitmapObject.RotateFlip(RotateFlipType.Rotate180FlipX);

	            // Handlers receive the bitmap and are responsible for disposing it. Without
	            // handlers it is disposed immediately.
	            if(this.FrameArrived != null)
	            {
	                FrameCallBackEventArgs e = new FrameCallBackEventArgs(frameBuffer, bitmapObject);
	                this.FrameArrived(this, e);
	            }
	            else
	            {
	                bitmapObject.Dispose();
	            }
            }
            // Incremented after the test, so the first call, with the counter at 0, is always
            // raised.
            localFrameCallBackCounter++;
        }

        public event FrameArrivedHandler FrameArrived;

        /// <summary>
        /// Separate counter for the video-stream callback. It shares the same N as the frame
        /// callback.
        /// </summary>
        private int localVideoStreamCallBackCounter = 0;

        /// <summary>
        /// Same processing as LocalFrameCallBack, applied to frames delivered during a streaming
        /// capture, and raising VideoStreamArrived instead.
        /// </summary>
        private void LocalVideoStreamCallBack(nint lwnd, nint lpVHdr)
        {
            if ((localVideoStreamCallBackCounter % this.raiseEventForEachNthFrame) == 0)
			{
	            VIDEOHDR videoHeader = new VIDEOHDR();
	            videoHeader = (VIDEOHDR)GetStructure(lpVHdr, videoHeader);

	            byte[] frameBuffer = new byte[videoHeader.dwBytesUsed];
	            // The copy length again comes from dwBytesUsed in the header read just above.
	            Copy(videoHeader.lpData, frameBuffer);

	            Bitmap bitmapObject = new Bitmap(this.BitmapWidth, this.BitmapHeight);

	            BitmapData bitmapData = bitmapObject.LockBits(new Rectangle(0, 0, this.BitmapWidth, this.BitmapHeight), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

	            for (int i = 0; i < frameBuffer.Length; i++)
	            {
	                Marshal.WriteByte(bitmapData.Scan0, i, frameBuffer[i]);
	            }

	            bitmapObject.UnlockBits(bitmapData);

	            // The same vertical flip as in the frame callback.
	            bitmapObject.RotateFlip(RotateFlipType.Rotate180FlipX);

	            // The same ownership rule applies: handlers keep the bitmap, and without handlers
	            // it is disposed here.
	            if (this.VideoStreamArrived != null)
	            {
	                VideoStreamCallBackEventArgs e = new VideoStreamCallBackEventArgs(frameBuffer, bitmapObject);
	                this.VideoStreamArrived(this, e);
	            }
	            else
	            {
	                bitmapObject.Dispose();
	            }
	         }
             localVideoStreamCallBackCounter++;
        }

        public event VideoStreamArrivedHandler VideoStreamArrived;

        /// <summary>
        /// Copies dwBytesRecorded bytes of audio from the header's buffer and raises
        /// WaveStreamArrived. Unlike the video callbacks, there is no every-Nth filter, so each
        /// buffer is copied.
        /// </summary>
        private void LocalWaveStreamCallBack(nint lwnd, nint lpWHdr)
        {
            WAVEHDR waveHeader = new WAVEHDR();
            waveHeader = (WAVEHDR)GetStructure(lpWHdr, waveHeader);

            // The copy length is the recorded byte count, not the buffer length.
            byte[] soundBuffer = new byte[waveHeader.dwBytesRecorded];
            Copy(waveHeader.lpData, soundBuffer);

            if(this.WaveStreamArrived != null)
            {
                WaveStreamCallBackEventArgs e = new WaveStreamCallBackEventArgs(soundBuffer);
                this.WaveStreamArrived(this, e);
            }
        }

        public event WaveStreamArrivedHandler WaveStreamArrived;

        /// <summary>
        /// Forwards nState unchanged to CapControlUpdated handlers; no native data is copied.
        /// </summary>
        private void LocalCapControlCallBack(nint lwnd, int nState)
        {
            if(this.CapControlUpdated != null)
            {
                CapControlCallBackEventArgs e = new CapControlCallBackEventArgs(nState);
                this.CapControlUpdated(this, e);
            }
        }

        public event CapControlUpdatedHandler CapControlUpdated;

        // Local events
        public event CaptureDeviceWindowChangedHandler CaptureDeviceWindowChanged;
    }
}
