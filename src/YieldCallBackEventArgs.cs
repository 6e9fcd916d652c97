using System;

namespace VideoCapture
{
    /// <summary>
    /// Carries no data; the event only signals that the capture library yielded.
    /// </summary>
    public class YieldCallBackEventArgs : EventArgs
    {
        public YieldCallBackEventArgs()
        {
        }
    }
}
