using System.Drawing;

namespace SearchTool.Properties
{
    /// <summary>
    /// The program's pictures, embedded in the assembly. search_logo is a blank placeholder icon.
    /// </summary>
    internal class Resources
    {
        internal static Icon search_logo
        {
            get
            {
                return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("SearchTool.Properties.search_logo.ico"));
            }
        }
    }
}
