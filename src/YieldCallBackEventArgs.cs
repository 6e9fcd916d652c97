using System;

namespace VideoCapture
{
    /// <summary>
    /// Carries no data; the event only signals that the capture library yielded. The event itself
    /// is the whole notification.
    /// </summary>
    public class YieldCallBackEventArgs : EventArgs
    {
        public YieldCallBackEventArgs()
        {
        }
    }
}
