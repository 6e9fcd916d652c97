using System;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Holds the copied raw streaming frame bytes and the decoded, flipped bitmap. Stores the
    /// arguments as passed; null bytes or bitmap reach handlers unchanged.
    /// </summary>
    public class VideoStreamCallBackEventArgs : EventArgs
    {
        public readonly byte[] FrameBuffer;

        public readonly Bitmap Frame;

        public VideoStreamCallBackEventArgs(byte[] FrameBuffer, Bitmap Frame)
        {
            this.FrameBuffer = FrameBuffer;
            this.Frame = Frame;
        }
    }
}
