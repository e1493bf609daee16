using System.Drawing;
using CaltaFen.Library.UIClient;

namespace CaltaFen.ROL.CS.DataInput.Properties
{
    /// <summary>
    /// 数据录入窗体的图片资源（工具栏按钮图）。
    /// The pictures are read from the resources "CaltaFen.ROL.CS.DataInput.Properties.Resources" of this assembly. The
    /// first commit came without them: a picture that is absent is a blank 16x16 one.
    /// </summary>
    internal class Resources
    {
        private static readonly ResourcePictures pictures = new ResourcePictures("CaltaFen.ROL.CS.DataInput.Properties.Resources", typeof(Resources).Assembly);

        private static Bitmap GetBitmap(string name)
        {
            return pictures.Get(name);
        }

        internal static Bitmap Delete
        {
            get { return GetBitmap("Delete"); }
        }

        internal static Bitmap close
        {
            get { return GetBitmap("close"); }
        }

        internal static Bitmap insert
        {
            get { return GetBitmap("insert"); }
        }

        internal static Bitmap save
        {
            get { return GetBitmap("save"); }
        }

        internal static Bitmap refresh
        {
            get { return GetBitmap("refresh"); }
        }

        internal static Bitmap export
        {
            get { return GetBitmap("export"); }
        }

        internal static Bitmap print
        {
            get { return GetBitmap("print"); }
        }

        internal static Bitmap Icon_DeleteItem
        {
            get { return GetBitmap("Icon_DeleteItem"); }
        }

        internal static Bitmap Icon_FirstItem
        {
            get { return GetBitmap("Icon_FirstItem"); }
        }

        internal static Bitmap Icon_LastItem
        {
            get { return GetBitmap("Icon_LastItem"); }
        }

        internal static Bitmap Icon_New_Item
        {
            get { return GetBitmap("Icon_New_Item"); }
        }

        internal static Bitmap Icon_NextItem
        {
            get { return GetBitmap("Icon_NextItem"); }
        }

        internal static Bitmap Icon_PreItem
        {
            get { return GetBitmap("Icon_PreItem"); }
        }

        internal static Bitmap Icon_Undo
        {
            get { return GetBitmap("Icon_Undo"); }
        }
    }
}
