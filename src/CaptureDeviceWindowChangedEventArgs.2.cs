using System;
using System.Drawing;

namespace VideoCapture {
    public class CaptureDeviceWindowChangedEventArgs : EventArgs {
        public readonly Size Size;

        /// <summary>
        /// Size is a value type, so handlers get their own copy.
        /// </summary>
        public CaptureDeviceWindowChangedEventArgs(Size Size) {
            this.Size = Size;
        }
    }
}
