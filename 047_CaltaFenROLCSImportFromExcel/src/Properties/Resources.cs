using System.Drawing;
using System.Globalization;

namespace CaltaFen.ROL.CS.ImportFromExcel.Properties
{
    /// <summary>
    /// 从Excel导入窗体的图片资源（文件、文件夹图）。
    /// The pictures are read from the resources "CaltaFen.ROL.CS.ImportFromExcel.Properties.Resources" of this assembly. The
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
                    resourceMan = new System.Resources.ResourceManager("CaltaFen.ROL.CS.ImportFromExcel.Properties.Resources", typeof(Resources).Assembly);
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
