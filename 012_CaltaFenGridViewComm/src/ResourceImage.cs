using System.Drawing;
using System.Globalization;
using System.Resources;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 表格公用窗体的图片资源（查找、替换按钮图）。
    /// The pictures are read from the resources "CaltaFen.GridViewComm.ResourceImage" of this
    /// assembly. The first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal static class ResourceImage
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Resources.ResourceManager Resources
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("CaltaFen.GridViewComm.ResourceImage", typeof(ResourceImage).Assembly);
                }
                return resourceMan;
            }
        }

        private static Image GetPicture(string name)
        {
            Image image = null;
            try
            {
                image = Resources.GetObject(name, CultureInfo.CurrentUICulture) as Image;
            }
            catch (MissingManifestResourceException)
            {
            }
            return image ?? new Bitmap(16, 16);
        }

        internal static Image Search
        {
            get { return GetPicture("Search"); }
        }

        internal static Image Replace
        {
            get { return GetPicture("Replace"); }
        }
    }
}
