using System;

namespace VideoCapture
{
    /// <summary>
    /// The same frames-per-second question as the preview's, for capturing.
    /// </summary>
    public class CaptureFrameRateDialog : PreviewFrameRateDialog
    {
        public CaptureFrameRateDialog()
        {
            this.Name = "CaptureFrameRateDialog";
            this.Text = "Set Capture Frame Rate";
        }
    }
}
