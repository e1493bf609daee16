/*
 * Describes a request to open a registered window with optional title, size and modality; the
 * fallbacks for an empty title or a non-positive size are not applied here.
 */
using System;

namespace CaltaFen.ROL.UI.Core.Action
{
    /// <summary>
    /// 打开窗口的动作。
    /// </summary>
    [Serializable]
    public class WindowAction : Action
    {
        /// <summary>构造</summary>
        public WindowAction()
        {
            ActionName = "Window";
        }

        /// <summary>登记的窗口名。</summary>
        public String Name { get; set; }

        /// <summary>窗口标题，为空时用窗口自己的标题。</summary>
        public String Title { get; set; }

        /// <summary>宽度，不大于 0 时用窗口自己的宽度。</summary>
        public Int32 Width { get; set; }

        /// <summary>高度，不大于 0 时用窗口自己的高度。</summary>
        public Int32 Height { get; set; }

        /// <summary>是否以模式对话框打开。</summary>
        public Boolean Modal { get; set; }
    }
}
