using System;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Holds the copied raw pixel bytes and the decoded, flipped bitmap. Both the raw bytes and the
    /// bitmap are stored as given, with no copy or null check.
    /// </summary>
    public class FrameCallBackEventArgs : EventArgs
    {
        public readonly byte[] FrameBuffer;

        public readonly Bitmap Frame;

        public FrameCallBackEventArgs(byte[] FrameBuffer, Bitmap Frame)
        {
            this.FrameBuffer = FrameBuffer;
            this.Frame = Frame;
        }
    }
}
