using System.Drawing;
using CaltaFen.Library.UIClient;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 表格公用窗体的图片资源（查找、替换按钮图）。
    /// The pictures are read from the resources "CaltaFen.GridViewComm.ResourceImage" of this
    /// assembly. The first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal static class ResourceImage
    {
        private static readonly ResourcePictures pictures = new ResourcePictures("CaltaFen.GridViewComm.ResourceImage", typeof(ResourceImage).Assembly);

        private static Image GetPicture(string name)
        {
            return pictures.Get(name);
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
