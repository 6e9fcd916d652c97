using System;
using System.Drawing;

namespace VideoCapture {
    public class FrameCallBackEventArgs : EventArgs {
        public readonly Bitmap bitmap;
        public readonly byte[] data;

        /// <summary>
        /// Both the raw bytes and the bitmap are stored as given, with no copy or null check.
        /// </summary>
        public FrameCallBackEventArgs(byte[] data, Bitmap bitmap) {
            this.data = data;
            this.bitmap = bitmap;
        }
    }
}
