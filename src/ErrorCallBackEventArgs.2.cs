using System;

namespace VideoCapture {
    /// <summary>
    /// Readonly fields are set once in the constructor; the byte array itself stays mutable, so
    /// handlers share its contents.
    /// </summary>
    public class ErrorCallBackEventArgs : EventArgs {
        public readonly string errorString;
        public readonly VideoCaptureDevice.StatusAndErrors errorID;
        public readonly byte[] data;

        public ErrorCallBackEventArgs(byte[] data, VideoCaptureDevice.StatusAndErrors errorID, string errorString) {
            this.data = data;
            this.errorID = errorID;
            this.errorString = errorString;
        }
    }
}
