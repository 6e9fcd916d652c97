using System;

namespace VideoCapture {
    /// <summary>
    /// Same shape as the error arguments: raw bytes, a status code and its text, fixed after
    /// construction.
    /// </summary>
    public class StatusCallBackEventArgs : EventArgs {
        public readonly string statusString;
        public readonly VideoCaptureDevice.StatusAndErrors statusID;
        public readonly byte[] data;

        public StatusCallBackEventArgs(byte[] data, VideoCaptureDevice.StatusAndErrors statusID, string statusString) {
            this.data = data;
            this.statusID = statusID;
            this.statusString = statusString;
        }
    }
}
