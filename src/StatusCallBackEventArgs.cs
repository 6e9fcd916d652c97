using System;

namespace VideoCapture
{
    /// <summary>
    /// Carries the status text as raw ANSI bytes, the same text decoded to a string, and its status
    /// code. Same shape as the error arguments: raw bytes, a status code and its text, fixed after
    /// construction.
    /// </summary>
    public class StatusCallBackEventArgs : EventArgs
    {
        public readonly byte[] Message;

        public readonly VideoCaptureDevice.StatusAndErrors ID;

        public readonly string MessageString;

        public StatusCallBackEventArgs(byte[] Message, VideoCaptureDevice.StatusAndErrors ID, string MessageString)
        {
            this.Message = Message;
            this.ID = ID;
            this.MessageString = MessageString;
        }
    }
}
