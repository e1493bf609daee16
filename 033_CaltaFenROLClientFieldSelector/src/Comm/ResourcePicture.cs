using System.Drawing;
using CaltaFen.Library.UIClient;

namespace CaltaFen.ROL.Client.FieldSelector.Comm
{
    /// <summary>
    /// 指标树的图片资源（分组、虚拟分组、表及其选中图）。
    /// The pictures are read from the resources "CaltaFen.ROL.Client.FieldSelector.Comm.ResourcePicture"
    /// of this assembly. The first commit came without them: a picture that is absent is a blank
    /// 16x16 one, so the tree's image keys still resolve.
    /// </summary>
    internal static class ResourcePicture
    {
        private static readonly ResourcePictures pictures = new ResourcePictures("CaltaFen.ROL.Client.FieldSelector.Comm.ResourcePicture", typeof(ResourcePicture).Assembly);

        private static Image GetPicture(string name)
        {
            return pictures.Get(name);
        }

        internal static Image VirtualGroupPic
        {
            get { return GetPicture("VirtualGroupPic"); }
        }

        internal static Image VirtualGroupPicSelect
        {
            get { return GetPicture("VirtualGroupPicSelect"); }
        }

        internal static Image GroupPic
        {
            get { return GetPicture("GroupPic"); }
        }

        internal static Image GroupPicSelect
        {
            get { return GetPicture("GroupPicSelect"); }
        }

        internal static Image TablePic
        {
            get { return GetPicture("TablePic"); }
        }

        internal static Image TablePicSelect
        {
            get { return GetPicture("TablePicSelect"); }
        }
    }
}
