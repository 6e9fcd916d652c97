using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VideoCapture.Tests
{
    /// <summary>
    /// Starts MainFrm as Main does, on fresh settings whose files lie in a folder of the test's
    /// own, and works its menus and dialogs as a user would.
    /// </summary>
    public abstract class Ui : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "VideoCaptureTests", Guid.NewGuid().ToString("N"));
        protected MainFrm mainFrm;

        protected Ui()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\VideoCapture", false);
            Directory.CreateDirectory(folder);
            Settings.CaptureFilePath = Path.Combine(folder, "Capture.avi");
            Settings.DIBFilePath = Path.Combine(folder, "Capture.bmp");
        }

        public void Dispose()
        {
            if (mainFrm != null && !mainFrm.IsDisposed)
                mainFrm.Close();
        }

        protected MainFrm Start()
        {
            mainFrm = new MainFrm();
            mainFrm.Show();
            Pump(() => false, 200);
            return mainFrm;
        }

        protected VideoCaptureDevice Device => Field<VideoCaptureDevice>("videoCaptureDevice");

        protected T Field<T>(string name) => (T)typeof(MainFrm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mainFrm);

        protected ToolStripMenuItem Item(string name) => Field<ToolStripMenuItem>(name + "ToolStripMenuItem");

        protected void Click(string item) => Item(item).PerformClick();

        protected string Status(string label) => Field<ToolStripStatusLabel>(label + "ToolStripStatusLabel").Text;

        /// <summary>
        /// Runs the message loop until the condition holds or the time is up.
        /// </summary>
        protected static bool Pump(Func<bool> until, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (until())
                    return true;
                Thread.Sleep(10);
            }
            return until();
        }

        /// <summary>
        /// Answers the next dialog of type T once it shows, then presses the named button.
        /// </summary>
        protected static void Answer<T>(Action<T> answer, string button = "okButton") where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                answer(dialog);
                Control<Button>(dialog, button).PerformClick();
            };
            timer.Start();
        }

        protected static T Control<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();
    }
}
