using System;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Holds the copied raw pixel bytes and the decoded, flipped bitmap.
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
