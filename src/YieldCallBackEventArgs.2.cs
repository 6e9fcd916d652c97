using System;

namespace VideoCapture {
    /// <summary>
    /// Carries no data; the event itself is the whole notification.
    /// </summary>
    public class YieldCallBackEventArgs : EventArgs {
        public YieldCallBackEventArgs() {
        }
    }
}
