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
        public readonly byte[] VideoHeader;

        public readonly Bitmap Frame;

        public VideoStreamCallBackEventArgs(byte[] VideoHeader, Bitmap Frame)
        {
            this.VideoHeader = VideoHeader;
            this.Frame = Frame;
        }
    }
}
