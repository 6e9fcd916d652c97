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
        public readonly byte[] VideoHeader;

        public readonly Bitmap Frame;

        public FrameCallBackEventArgs(byte[] VideoHeader, Bitmap Frame)
        {
            this.VideoHeader = VideoHeader;
            this.Frame = Frame;
        }
    }
}
