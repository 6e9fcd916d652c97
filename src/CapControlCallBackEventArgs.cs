using System;

namespace VideoCapture
{
    /// <summary>
    /// Carries the state value passed to the capture control callback. The state value is passed
    /// through unchecked; no range is enforced here.
    /// </summary>
    public class CapControlCallBackEventArgs : EventArgs
    {
        public readonly int State;

        public CapControlCallBackEventArgs(int State)
        {
            this.State = State;
        }
    }
}
