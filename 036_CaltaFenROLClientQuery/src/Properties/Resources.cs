using System.Drawing;
using System.Globalization;

namespace CaltaFen.ROL.Client.Query.Properties
{
    /// <summary>
    /// 查询客户端的图片资源（导出、打印、属性设置、公式选择按钮图）。
    /// The pictures are read from the resources "CaltaFen.ROL.Client.Query.Properties.Resources" of this assembly. The
    /// first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("CaltaFen.ROL.Client.Query.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap = null;
            try
            {
                bitmap = ResourceManager.GetObject(name, Culture) as Bitmap;
            }
            catch (System.Resources.MissingManifestResourceException)
            {
            }
            return bitmap ?? new Bitmap(16, 16);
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
