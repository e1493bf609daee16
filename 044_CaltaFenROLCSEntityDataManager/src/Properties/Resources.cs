using System.Drawing;
using CaltaFen.Library.UIClient;

namespace CaltaFen.ROL.CS.EntityDataManager.Properties
{
    /// <summary>
    /// 单位数据管理窗体的图片资源（日历按钮图）。
    /// The pictures are read from the resources "CaltaFen.ROL.CS.EntityDataManager.Properties.Resources" of this assembly. The
    /// first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourcePictures pictures = new ResourcePictures("CaltaFen.ROL.CS.EntityDataManager.Properties.Resources", typeof(Resources).Assembly);

        private static Bitmap GetBitmap(string name)
        {
            return pictures.Get(name);
        }

        internal static Bitmap calendar
        {
            get { return GetBitmap("calendar"); }
        }
    }
}
