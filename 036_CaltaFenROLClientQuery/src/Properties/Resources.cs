using System.Drawing;
using CaltaFen.Library.UIClient;

namespace CaltaFen.ROL.Client.Query.Properties
{
    /// <summary>
    /// 查询客户端的图片资源（导出、打印、属性设置、公式选择按钮图）。
    /// The pictures are read from the resources "CaltaFen.ROL.Client.Query.Properties.Resources" of this assembly. The
    /// first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourcePictures pictures = new ResourcePictures("CaltaFen.ROL.Client.Query.Properties.Resources", typeof(Resources).Assembly);

        private static Bitmap GetBitmap(string name)
        {
            return pictures.Get(name);
        }

        internal static Bitmap export
        {
            get { return GetBitmap("export"); }
        }

        internal static Bitmap print
        {
            get { return GetBitmap("print"); }
        }

        internal static Bitmap shuxingshezhi_01
        {
            get { return GetBitmap("shuxingshezhi_01"); }
        }

        internal static Bitmap formula_select
        {
            get { return GetBitmap("formula_select"); }
        }
    }
}
