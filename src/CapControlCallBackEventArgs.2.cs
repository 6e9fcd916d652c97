using System;

namespace VideoCapture {
    public class CapControlCallBackEventArgs : EventArgs {
        public readonly int nState;

        /// <summary>
        /// The state value is passed through unchecked; no range is enforced here.
        /// </summary>
        public CapControlCallBackEventArgs(int nState) {
            this.nState = nState;
        }
    }
}
