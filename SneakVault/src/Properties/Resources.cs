using System.Drawing;
using System.Resources;

namespace SneakVault.Properties
{
    /// <summary>
    /// The program's images, from Resources.resx beside this file.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager = new ResourceManager("SneakVault.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap bg1
        {
            get { return (Bitmap)resourceManager.GetObject("bg1"); }
        }
    }
}
