using System;

namespace VideoCapture
{
    /// <summary>
    /// Carries the error text as raw ANSI bytes, the same text decoded to a string, and its error
    /// code. Readonly fields are set once in the constructor; the byte array itself stays mutable,
    /// so handlers share its contents.
    /// </summary>
    public class ErrorCallBackEventArgs : EventArgs
    {
        public readonly byte[] Message;

        public readonly VideoCaptureDevice.StatusAndErrors ID;

        public readonly string MessageString;

        public ErrorCallBackEventArgs(byte[] Message, VideoCaptureDevice.StatusAndErrors ID, string MessageString)
        {
            this.Message = Message;
            this.ID = ID;
            this.MessageString = MessageString;
        }
    }
}
