using System.IO;
using System.Text;
using Xunit;

namespace VideoCapture.Tests
{
    public class HelpTests
    {
        [Fact]
        public void CompiledHelpFileLiesBesideTheProgram()
        {
            // helpTopicsToolStripMenuItem_Click opens this name in the program's folder (CodeBase,
            // as the test host runs a shadow copy).
            string program = new System.Uri(typeof(MainFrm).Assembly.CodeBase).LocalPath;
            string path = Path.Combine(Path.GetDirectoryName(program), "GaltaRexVideoCapture.chm");

            Assert.Equal("ITSF", Encoding.ASCII.GetString(File.ReadAllBytes(path), 0, 4));
        }
    }
}
