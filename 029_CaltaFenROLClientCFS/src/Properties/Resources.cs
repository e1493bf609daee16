using System.Drawing;
using CaltaFen.Library.UIClient;

namespace CaltaFen.ROL.Client.CFS.Properties
{
    /// <summary>
    /// 合并计算界面的图片资源（工具栏按钮图、分隔条按钮图）。
    /// The pictures are read from the resources "CaltaFen.ROL.Client.CFS.Properties.Resources" of this assembly. The
    /// first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourcePictures pictures = new ResourcePictures("CaltaFen.ROL.Client.CFS.Properties.Resources", typeof(Resources).Assembly);

        private static Bitmap GetBitmap(string name)
        {
            return pictures.Get(name);
        }

        internal static Bitmap arrow_left01
        {
            get { return GetBitmap("arrow_left01"); }
        }

        internal static Bitmap arrow_right02
        {
            get { return GetBitmap("arrow_right02"); }
        }

        internal static Bitmap close
        {
            get { return GetBitmap("close"); }
        }

        internal static Bitmap 导出
        {
            get { return GetBitmap("导出"); }
        }

        internal static Bitmap 隐藏
        {
            get { return GetBitmap("隐藏"); }
        }

        internal static Bitmap 调整抵销_导出
        {
            get { return GetBitmap("调整抵销_导出"); }
        }

        internal static Bitmap 调整抵销_列选
        {
            get { return GetBitmap("调整抵销_列选"); }
        }

        internal static Bitmap 调整抵销_退出
        {
            get { return GetBitmap("调整抵销_退出"); }
        }
    }
}
