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
        internal static bool Pump(Func<bool> until, int milliseconds)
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
            WhenShown(form => form is T, form =>
            {
                answer((T)form);
                Control<Button>(form, button).PerformClick();
            });
        }

        /// <summary>
        /// Types the path into the file dialog with the given title, then presses Open.
        /// </summary>
        protected static void AnswerFileDialog(string title, string path)
        {
            WhenShown(form => form.Text == title, form =>
            {
                form.Controls.OfType<ComboBox>().Single(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                form.Controls.OfType<Button>().Single(button => button.Text == "Open").PerformClick();
            });
        }

        private static void WhenShown(Func<Form, bool> isDialog, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && isDialog(form));
                if (dialog == null)
                    return;
                timer.Stop();
                answer(dialog);
            };
            timer.Start();
        }

        protected static T Control<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();
    }
}
