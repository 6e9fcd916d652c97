namespace VideoCapture.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the bitmaps in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("VideoCapture.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap ledgray
        {
            get { return (Bitmap)ResourceManager.GetObject("ledgray", null); }
        }

        internal static Bitmap ledgreen
        {
            get { return (Bitmap)ResourceManager.GetObject("ledgreen", null); }
        }

        internal static Bitmap ledred
        {
            get { return (Bitmap)ResourceManager.GetObject("ledred", null); }
        }

        internal static Bitmap ledyellow
        {
            get { return (Bitmap)ResourceManager.GetObject("ledyellow", null); }
        }
    }
}
