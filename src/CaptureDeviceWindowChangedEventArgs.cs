using System;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Carries the size the capture window was just given. Size is a value type, so handlers get
    /// their own copy.
    /// </summary>
    public class CaptureDeviceWindowChangedEventArgs : EventArgs
    {
        public readonly Size Size;

        public CaptureDeviceWindowChangedEventArgs(Size Size)
        {
            this.Size = Size;
        }
    }
}
