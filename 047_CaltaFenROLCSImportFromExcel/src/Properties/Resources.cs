using System.Drawing;
using CaltaFen.Library.UIClient;

namespace CaltaFen.ROL.CS.ImportFromExcel.Properties
{
    /// <summary>
    /// 从Excel导入窗体的图片资源（文件、文件夹图）。
    /// The pictures are read from the resources "CaltaFen.ROL.CS.ImportFromExcel.Properties.Resources" of this assembly. The
    /// first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourcePictures pictures = new ResourcePictures("CaltaFen.ROL.CS.ImportFromExcel.Properties.Resources", typeof(Resources).Assembly);

        private static Bitmap GetBitmap(string name)
        {
            return pictures.Get(name);
        }

        internal static Bitmap file
        {
            get { return GetBitmap("file"); }
        }

        internal static Bitmap folder
        {
            get { return GetBitmap("folder"); }
        }
    }
}
