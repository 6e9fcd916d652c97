using System;
using System.Drawing;

namespace VideoCapture {
    public class VideoStreamCallBackEventArgs : EventArgs {
        public readonly Bitmap bitmap;
        public readonly byte[] data;

        /// <summary>
        /// Stores the arguments as passed; null bytes or bitmap reach handlers unchanged.
        /// </summary>
        public VideoStreamCallBackEventArgs(byte[] data, Bitmap bitmap) {
            this.data = data;
            this.bitmap = bitmap;
        }
    }
}
