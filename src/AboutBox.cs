/*
 * Builds a fixed-size about dialog, then fills its labels and caption from the assembly's title
 * attribute and version. OK is both the accept and the cancel button, so Enter and Escape both
 * close it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace VideoCapture
{
    /// <summary>
    /// Shows the program's title and version as the assembly states them.
    /// </summary>
    public class AboutBox : Form
    {
        private Label titleLabel;
        private Label versionLabel;
        private Button okButton;

        public AboutBox()
        {
            InitializeComponent();

            Assembly assembly = typeof(AboutBox).Assembly;
            titleLabel.Text = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute))).Title;
            versionLabel.Text = "Version " + assembly.GetName().Version;
            // This runs after the title label is filled, because the caption reuses its text.
            Text = "About " + titleLabel.Text;
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.versionLabel = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new Point(12, 12);
            this.titleLabel.Name = "titleLabel";
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new Point(12, 34);
            this.versionLabel.Name = "versionLabel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(155, 62);
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            // 
            // AboutBox
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new Size(242, 97);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
